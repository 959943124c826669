namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    /// <summary>
    /// Тип ленты новостей.
    /// </summary>
    public enum FeedTypes
    {
        /// <summary>
        /// Все новости.
        /// </summary>
        Newswire,

        /// <summary>
        /// Подборка пользователя.
        /// </summary>
        User,

        /// <summary>
        /// Продукт.
        /// </summary>
        Prefered,

        Feed = User,
        Selection = User,
        PersonalSelection = User,
        Actual = User
    }
}
