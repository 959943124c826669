/*
 * Connects a web-service news source to the aggregator. Child plugins register selection ids
 * through RegisterProductParameter, which stores them per plugin in the configuration and raises
 * ConfigurationUpdated; ClearParameters empties one plugin's list. GetProductsIdsList merges all
 * plugins' selections into one duplicate-free array and asks the client for matching news ids, and
 * GetProductById fetches one item. Listing and fetching both go through BriraraWebServiceClient,
 * which is set from outside and must be assigned before either is called.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using System.Collections.Generic;
using System.Net;
using System.Globalization;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsDataSource
{
    public class WebServiceNewsDataSource
        : ImmortalMarshalByRefObject, IDataSource
    {
        /// <summary>
        /// Returned as UniqueKey and as the configuration's ConfigurationKey.
        /// </summary>
        internal static readonly Guid DataSourceKey =
            new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");

        WebServiceNewsConfiguration configuration;

        #region IDataSource Members

        public Guid UniqueKey
        {
            get { return DataSourceKey; }
        }

        public string PluginName
        {
            get { return Properties.Resources.PluginName; }
        }

        public IWebProxy ProxySettings { get; set; }

        public Configuration Configuration { get; set; }

        public string ConfigurationUIString
        {
            get
            {
                // Prefers the user name the client reports, then the configured UserName, and
                // otherwise shows the not-configured resource text.
                string configurationUIString = Properties.Resources.PluginNotConfigured;
                if (BriraraWebServiceClient != null && !String.IsNullOrEmpty(BriraraWebServiceClient.CurrentUserName))
                {
                    configurationUIString = BriraraWebServiceClient.CurrentUserName;
                }
                else
                {
                    var currentConfiguration = Configuration as WebServiceNewsConfiguration;
                    if (currentConfiguration != null && !String.IsNullOrEmpty(currentConfiguration.UserName))
                    {
                        configurationUIString = currentConfiguration.UserName;
                    }
                }

                return configurationUIString;
            }
        }

        public Configuration GetDefaultConfiguration()
        {
            return new WebServiceNewsConfiguration();
        }

        public ConfigurationControlBase GetConfigurationControl()
        {
            // Configuration is null here when it is not of this plugin's type.
            return new DataSourceConfigurationControl(Configuration as WebServiceNewsConfiguration, 
                BriraraWebServiceClient);
        }

        public event EventHandler<EventArgs> ConfigurationUpdated;

        public void SyncConfiguration()
        {
        }

        public string[] GetProductsIdsList(ref string updateMark)
        {
            // Falls back to a default configuration when none of this type is set; it has no
            // selections, so an empty array reaches the client.
            configuration = Configuration as WebServiceNewsConfiguration ?? new WebServiceNewsConfiguration();
            var selectionIds = new List<string>();

            foreach (Guid key in configuration.PluginSelectionsIds.Keys)
            {
                foreach (var selectionId in configuration.PluginSelectionsIds[key])
                {
                    // Merges across plugins: if two plugins both registered "A", it is sent only
                    // once.
                    if (!selectionIds.Contains(selectionId))
                    {
                        selectionIds.Add(selectionId);
                    }
                }
            }

            // updateMark is passed by reference, so any mark the client writes back reaches the
            // caller.
            List<string> newsIds = BriraraWebServiceClient.GetNewsList(ref updateMark, selectionIds.ToArray());
            return newsIds.ToArray();
        }

        public NewsProductInfo GetProductById(string productId)
        {
            return BriraraWebServiceClient.GetEntireNews(productId);
        }

        /// <summary>
        /// Accepts only the selection-id parameter; any other name throws ArgumentException. Empty
        /// names or values throw before anything is stored.
        /// </summary>
        public void RegisterProductParameter(string name, string value, Guid childPluginId)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            bool supported = false;

            if (name == Constants.SELECTION_ID_PARAM_NAME)
            {
                supported = true;

                // When Configuration is not of this type, nothing is stored, but the call still
                // counts as supported and still raises the event.
                var conf = Configuration as WebServiceNewsConfiguration;

                if (conf != null)
                {
                    if (!conf.PluginSelectionsIds.ContainsKey(childPluginId))
                    {
                        // Creates the plugin's list the first time that plugin registers anything.
                        conf.PluginSelectionsIds[childPluginId] = new List<string>();
                    }

                    List<string> selectionIds = conf.PluginSelectionsIds[childPluginId];

                    // Registering the same value twice for one plugin keeps a single copy.
                    if (!selectionIds.Contains(value))
                    {
                        selectionIds.Add(value);
                    }
                }
            }

            if (!supported)
            {
                throw new ArgumentException(String.Format("Неподдерживаемый параметр: {0}", name));
            }

            // Raised after every supported call, including repeats that changed nothing.
            OnConfigurationUpdated();
        }

        /// <summary>
        /// Empties the plugin's list but keeps its key, and raises no ConfigurationUpdated.
        /// </summary>
        public void ClearParameters(Guid childPluginId)
        {
            var conf = Configuration as WebServiceNewsConfiguration;

            if (conf != null)
            {
                if (conf.PluginSelectionsIds.ContainsKey(childPluginId))
                {
                    conf.PluginSelectionsIds[childPluginId].Clear();
                }
            }
        }

        public event EventHandler<NewsLoadedEventArgs> NewsLoaded;

        protected virtual void OnConfigurationUpdated()
        {
            // Copies the delegate first, so a handler removed between the check and the call
            // cannot leave it null.
            var handler = ConfigurationUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        void OnNewsLoaded(NewsLoadedEventArgs e)
        {
            var handler = NewsLoaded;
            if (handler != null)
            {
                handler(null, e);
            }
        }

        #endregion

        #region IPlugin Members

        public IBriraraWebServiceClient BriraraWebServiceClient
        {
            get;
            set;
        }

        public ILog Logger
        {
            get;
            set;
        }

        public CultureInfo CurrentCulture
        {
            // The resources class's culture is static, so setting it here changes text lookups for
            // every instance.
            get { return Properties.Resources.Culture; }
            set { Properties.Resources.Culture = value; }
        }

        #endregion
    }
}
