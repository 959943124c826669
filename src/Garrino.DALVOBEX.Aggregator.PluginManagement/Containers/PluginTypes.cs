namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Containers
{
    /// <summary>
    /// Доступные типы плагинов.
    /// </summary>
    internal enum PluginTypes
    {
        /// <summary>
        /// Values are explicit so reordering members does not change them.
        /// </summary>
        DataSource = 0,
        OutputFormat = 1,
    }
}
