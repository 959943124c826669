namespace Garrino.DALVOBEX.Aggregator.Public.Interfaces
{
    /// <summary>
    /// Плагин, у которого есть настройки.
    /// </summary>
    public interface IConfigurable
    {
    }
}
