namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garrino.DALVOBEX.Aggregator.PluginManagement.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось загрузить сборку плагина.
        /// </summary>
        internal static string FailedToLoadAssembly {
            get {
                return ResourceManager.GetString("FailedToLoadAssembly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сборка не содержит плагинов.
        /// </summary>
        internal static string NoPluginsInAssembly {
            get {
                return ResourceManager.GetString("NoPluginsInAssembly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Индекс {0} вне диапазона: загружено {1}.
        /// </summary>
        internal static string IndexOutOfRangeTemplate {
            get {
                return ResourceManager.GetString("IndexOutOfRangeTemplate", resourceCulture);
            }
        }
    }
}
