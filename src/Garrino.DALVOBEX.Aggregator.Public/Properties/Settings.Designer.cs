namespace Garrino.DALVOBEX.Aggregator.Public.Properties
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
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\r\n\t<s:Body>\r\n\t\t" +
            "<osmreq xmlns=\"http://newswire.example/NewsWebService\">\r\n\t\t\t<mbci>ifxaggregator</mbci>\r\n\t" +
            "\t\t<mbcv>1</mbcv>\r\n\t\t\t<mbh>OnlyHeadline</mbh>\r\n\t\t\t<mbl>{0}</mbl>\r\n\t\t\t<mbla>{1" +
            "}</mbla>\r\n\t\t\t<mbo>Windows</mbo>\r\n\t\t\t<mbp>{2}</mbp>\r\n\t\t</osmreq>\r\n\t</s:Body>\r\n</" +
            "s:Envelope>")]
        public string OpenSessionRequest {
            get {
                return ((string)(this["OpenSessionRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">\r\n                " +
            "                     <s:Body>\r\n                                       <CloseSession x" +
            "mlns=\"http://newswire.example/NewsWebService\" />\r\n                                     </s:B" +
            "ody>\r\n                                   </s:Envelope>")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CloseSessionRequest {
            get {
                return ((string)(this["CloseSessionRequest"]));
            }
        }
    }
}
