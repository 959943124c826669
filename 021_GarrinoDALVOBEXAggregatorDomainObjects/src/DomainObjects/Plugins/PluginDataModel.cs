using System;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins
{
    /// <summary>
    /// Сведения о плагине для окна настроек.
    /// </summary>
    public class PluginDataModel
    {
        public Guid PluginKey { get; set; }

        public Guid ParentPluginKey { get; set; }

        public string PluginName { get; set; }

        public string FileName { get; set; }

        public bool IsDataSource { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsActive { get; set; }

        public string ConfigurationUIString { get; set; }
    }
}
