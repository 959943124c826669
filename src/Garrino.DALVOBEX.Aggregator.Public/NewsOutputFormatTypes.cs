namespace Garrino.DALVOBEX.Aggregator.Public
{
    /// <summary>
    /// Формат текста новости в письме.
    /// </summary>
    public enum NewsOutputFormatTypes
    {
        Html,
        Text,
        Text3
    }
}
