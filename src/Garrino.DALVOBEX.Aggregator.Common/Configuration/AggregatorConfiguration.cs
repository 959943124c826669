/*
 * Holds the aggregator's settings: active plugin keys, per-format visibility, automatic update,
 * the BRIRARA update service, proxy and SMTP. The constructor fills in the defaults, and a fixed
 * ConfigurationKey identifies this configuration through the base Configuration type. Save does
 * not write anything itself; it hands persistence to Aggregator.Current. The three password
 * properties carry EncryptableProperty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Utilites.FileSystem;

namespace Garrino.DALVOBEX.Aggregator.Common.Configuration
{
    public class AggregatorConfiguration : Garrino.DALVOBEX.Aggregator.Public.BaseTypes.Configuration
    {
        #region Properties

        /// <summary>
        /// Created once per instance from a constant string, so every instance reports the same
        /// ConfigurationKey.
        /// </summary>
        private readonly Guid key = new Guid("BDD0D6D7-1F84-4852-9EDC-519DAEF2CC76");
        public override Guid ConfigurationKey
        {
            get { return key; }
        }

        private readonly string _pluginsFolder;
        public string PluginsFolder
        {
            get { return _pluginsFolder; }
        }

        public List<Guid> ActivePluginsKeys { get; set; }
        /// <summary>
        /// Maps a plugin key to whether its format is shown; by default only the RSS key has an
        /// entry, set to true.
        /// </summary>
        public Dictionary<Guid, bool> FormatsVisibilityDictionary { get; set; }
        public bool ShowAllFormats { get; set; }
        public bool UseAutomaticUpdate { get; set; }

        #region WSDL for UPDATE

        public string BRIRARAWebServiceUrl { get; set; }
        public string BRIRARAWebServiceUserName { get; set; }
        [EncryptableProperty]
        public string BRIRARAWebServicePassword { get; set; }

        #endregion

        #region ProxySection

        public bool IsUseDefaultProxySettings { get; set; }
        public int ProxyType { get; set; }
        public string ProxyAddress { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyLogin { get; set; }
        [EncryptableProperty]
        public string ProxyPassword { get; set; }

        #endregion

        #region SMTP

        public string SmtpHost { get; set; }
        public int SmtpPort { get; set; }
        public string SmtpLogin { get; set; }
        [EncryptableProperty]
        public string SmtpPassword { get; set; }
        public string SmtpFrom { get; set; }
        public bool SmtpEnableTls { get; set; }

        #endregion

        #endregion

        //constructor
        public AggregatorConfiguration()
        {
            Guid briraraPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");
            Guid rssPluginKey = new Guid("3570A081-FED7-4EE0-B1C0-CC028B40E93C"); 
            
            // The list starts with two keys in this order; it is copied from the array so later
            // code can add or remove keys.
            ActivePluginsKeys = new List<Guid>(new[] { briraraPluginKey, rssPluginKey });

            // Resolved once from the install folder, the folder of the assemblies (a service host's
            // startup path is the host's own folder), e.g. "C:\App" gives "C:\App\Plugins"; it
            // has no setter.
            _pluginsFolder = FileSystemHelper.GetPathForItemInAppFolder("Plugins");
            ProxyType = 0;
            SmtpEnableTls = false;
            ShowAllFormats = true;
            UseAutomaticUpdate = true;

            //plugins default visibilities
            FormatsVisibilityDictionary = new Dictionary<Guid, bool>();
            // The BRIRARA plugin key gets no entry here, so a lookup for it finds nothing until
            // one is added.
            FormatsVisibilityDictionary[rssPluginKey] = true; 

            //BRIRARA Web service
            BRIRARAWebServiceUserName = "";
            // Empty strings rather than null, so callers can use these without null checks.
            BRIRARAWebServicePassword = "";
            BRIRARAWebServiceUrl = "http://services.example/UpdateService.svc/";
        }

        public void Save()
        {
            // Throws NullReferenceException if Aggregator.Current is null; what gets written
            // depends entirely on SaveAggregatorConfiguration.
            Aggregator.Current.SaveAggregatorConfiguration();
        }
    }
}
