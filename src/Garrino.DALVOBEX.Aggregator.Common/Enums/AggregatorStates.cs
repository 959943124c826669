namespace Garrino.DALVOBEX.Aggregator.Common.Enums
{
    /// <summary>
    /// Состояния процесса
    /// </summary>
    public enum AggregatorStates
    {
        /// <summary>
        /// Процесс запущен
        /// </summary>
        Started,
        /// <summary>
        /// Процесс остановлен
        /// </summary>
        Stopped,
        /// <summary>
        /// процесс останавливается
        /// </summary>
        Stopping
    }
}
