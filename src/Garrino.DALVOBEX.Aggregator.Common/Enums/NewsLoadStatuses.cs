namespace Garrino.DALVOBEX.Aggregator.Common.Enums
{
    /// <summary>
    /// Статус загрузки окна контента из плагинов
    /// </summary>
    public enum NewsLoadStatuses
    {
        /// <summary>
        /// Процесса не запущен
        /// </summary>
        None,
        /// <summary>
        /// Загрузка списка новостей
        /// </summary>
        LoadingNewsList,
        /// <summary>
        /// Загрузка контента
        /// </summary>
        LoadingContent,
        /// <summary>
        /// Загрузка завершена
        /// </summary>
        LoadComlete,
        /// <summary>
        /// Останов загрузки
        /// </summary>
        LoadStopping,
        /// <summary>
        /// Загрузка остановлена
        /// </summary>
        LoadStopped,
        /// <summary>
        /// Во время загрузке произошла какая то ошибка
        /// </summary>
        ErrorOccures
    }
}
