/*
 * Contract shared by every plugin. It covers identity (UniqueKey, PluginName), a Configuration
 * with a default and an editing control, and a ConfigurationUpdated event. Culture, proxy and
 * logger can only be assigned from outside.
 */
using System;
using System.Globalization;
using System.Net;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Forms;

namespace Garrino.DALVOBEX.Aggregator.Public.Interfaces
{
    /// <summary>
    /// Общий контракт плагинов.
    /// </summary>
    public interface IPlugin
    {
        Guid UniqueKey { get; }

        string PluginName { get; }

        string ConfigurationUIString { get; }

        Configuration Configuration { get; set; }

        CultureInfo CurrentCulture { set; }

        IWebProxy ProxySettings { set; }

        ILog Logger { set; }

        IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

        event EventHandler<EventArgs> ConfigurationUpdated;

        void SyncConfiguration();

        Configuration GetDefaultConfiguration();

        ConfigurationControlBase GetConfigurationControl();
    }
}
