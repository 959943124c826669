namespace Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties
{
    using System.Configuration;

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8090/UpdatesService")]
        public string AggregatorUpdatesWebServiceUrl {
            get {
                return ((string)(this["AggregatorUpdatesWebServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<getupdateinforeq xmlns=\"http://newswire.example/NewsWebService\" />\n\t</s:Body>\n</s:Envelope>")]
        public string GetUpdateInfoRequest {
            get {
                return ((string)(this["GetUpdateInfoRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<getupdatefilereq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t<path>{0}</path>\n\t\t</getupdatefilereq>\n\t</s:Body>\n</s:Envelope>")]
        public string GetUpdateFileRequest {
            get {
                return ((string)(this["GetUpdateFileRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<getpluginslistreq xmlns=\"http://newswire.example/NewsWebService\" />\n\t</s:Body>\n</s:Envelope>")]
        public string GetPluginsListRequest {
            get {
                return ((string)(this["GetPluginsListRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<getpluginfilereq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t<file>{0}</file>\n\t\t</getpluginfilereq>\n\t</s:Body>\n</s:Envelope>")]
        public string GetPluginFileRequest {
            get {
                return ((string)(this["GetPluginFileRequest"]));
            }
        }
    }
}
