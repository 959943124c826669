namespace Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties.Resource", typeof(Resource).Assembly);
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
        ///   Looks up a localized string similar to Не удалось проверить наличие обновлений.
        /// </summary>
        internal static string UpdatesCheckFailedMessage {
            get {
                return ResourceManager.GetString("UpdatesCheckFailedMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Обновлений нет.
        /// </summary>
        internal static string NoUpdatesMessage {
            get {
                return ResourceManager.GetString("NoUpdatesMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось загрузить файл обновления.
        /// </summary>
        internal static string UpdateFileLoadFailedMessage {
            get {
                return ResourceManager.GetString("UpdateFileLoadFailedMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось загрузить обновление.
        /// </summary>
        internal static string UpdateLoadFailedMessage {
            get {
                return ResourceManager.GetString("UpdateLoadFailedMessage", resourceCulture);
            }
        }
    }
}
