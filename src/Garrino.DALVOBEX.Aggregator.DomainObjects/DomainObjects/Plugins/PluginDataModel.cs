using System;
using System.ComponentModel;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins
{
    /// <summary>
    /// Сведения о плагине для окна настроек.
    /// </summary>
    /// <remarks>
    /// Editable, so that mono's CurrencyManager, which heeds an item's change only while the item
    /// is being edited, refreshes the window's bindings on BindingSource.ResetCurrentItem; there
    /// is nothing to keep or roll back.
    /// </remarks>
    public class PluginDataModel : IEditableObject
    {
        public Guid PluginKey { get; set; }

        public Guid ParentPluginKey { get; set; }

        public string PluginName { get; set; }

        public string FileName { get; set; }

        public bool IsDataSource { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsActive { get; set; }

        public string ConfigurationUIString { get; set; }

        public void BeginEdit()
        {
        }

        public void EndEdit()
        {
        }

        public void CancelEdit()
        {
        }
    }
}
