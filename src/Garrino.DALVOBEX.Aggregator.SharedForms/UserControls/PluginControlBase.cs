using System;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    /// <summary>
    /// Основа панелей плагинов: модель плагина в formDataSource и конфигуратор плагинов.
    /// </summary>
    public class PluginControlBase : UserControl
    {
        /// <summary>
        /// Создаётся до InitializeComponent наследника, который привязывает к нему свои элементы.
        /// </summary>
        protected BindingSource formDataSource = new BindingSource();

        public AggregatorPluginsConfigurator Configurator { get; set; }

        public Guid PluginKey
        {
            get { return Model == null ? Guid.Empty : Model.PluginKey; }
        }

        public bool IsActive
        {
            get { return Model != null && Model.IsActive; }
        }

        private PluginDataModel Model
        {
            get { return formDataSource.DataSource as PluginDataModel; }
        }
    }
}
