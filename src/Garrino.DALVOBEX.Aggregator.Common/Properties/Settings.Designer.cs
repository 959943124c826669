namespace Garrino.DALVOBEX.Aggregator.Common.Properties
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
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int LastLoadedNewsCount {
            get {
                return ((int)(this["LastLoadedNewsCount"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("03:00:00")]
        public System.TimeSpan UpdateTime {
            get {
                return ((System.TimeSpan)(this["UpdateTime"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int NewsLoadPeriodSeconds {
            get {
                return ((int)(this["NewsLoadPeriodSeconds"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int DefaultFailedTimeout {
            get {
                return ((int)(this["DefaultFailedTimeout"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int PeriodicalProductsPeriodDays {
            get {
                return ((int)(this["PeriodicalProductsPeriodDays"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<mbsids>")]
        public string SelectionArrayOpenTag {
            get {
                return ((string)(this["SelectionArrayOpenTag"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<mbsid>{0}</mbsid>")]
        public string SelectionArrayItemTemplate {
            get {
                return ((string)(this["SelectionArrayItemTemplate"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("</mbsids>")]
        public string SelectionArrayClosingTag {
            get {
                return ((string)(this["SelectionArrayClosingTag"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<grnmreq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t<mbnup>{0}</mbnup>\n\t\t\t{1}\n\t\t</grnmreq>\n\t</s:Body>\n</s:Envelope>")]
        public string GetRealtimeNewsByProductWithSelectionsRequest {
            get {
                return ((string)(this["GetRealtimeNewsByProductWithSelectionsRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<gnmreq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t<mbni>{0}</mbni>\n\t\t</gnmreq>\n\t</s:Body>\n</s:Envelope>")]
        public string GetEntireNewsRequest {
            get {
                return ((string)(this["GetEntireNewsRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<gasmreq xmlns=\"http://newswire.example/NewsWebService\" />\n\t</s:Body>\n</s:Envelope>")]
        public string GetAllSelectionsRequest {
            get {
                return ((string)(this["GetAllSelectionsRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<gpmreq xmlns=\"http://newswire.example/NewsWebService\" />\n\t</s:Body>\n</s:Envelope>")]
        public string GetProductsListRequest {
            get {
                return ((string)(this["GetProductsListRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<periodicgetproductlistreq xmlns=\"http://newswire.example/NewsWebService\" />\n\t</s:Body>\n</s:Envelope>")]
        public string PeriodicGetProductListRequest {
            get {
                return ((string)(this["PeriodicGetProductListRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<periodicgetissuelistreq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t<from>{0}</from>\n\t\t\t<to>{1}</to>\n\t\t\t<updatemark>{2}</updatemark>\n\t\t</periodicgetissuelistreq>\n\t</s:Body>\n</s:Envelope>")]
        public string PeriodicGetIssueListRequest {
            get {
                return ((string)(this["PeriodicGetIssueListRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<periodicgetissuereq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t{0}\n\t\t\t<id>{1}</id>\n\t\t\t{2}\n\t\t</periodicgetissuereq>\n\t</s:Body>\n</s:Envelope>")]
        public string PeriodicGetIssueRequest {
            get {
                return ((string)(this["PeriodicGetIssueRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\n\t<s:Body>\n\t\t<scasreq xmlns=\"http://newswire.example/NewsWebService\">\n\t\t\t<settings>{0}</settings>\n\t\t</scasreq>\n\t</s:Body>\n</s:Envelope>")]
        public string SaveClientAppSettings {
            get {
                return ((string)(this["SaveClientAppSettings"]));
            }
        }
    }
}
