namespace Garrino.DALVOBEX.Aggregator.Common.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garrino.DALVOBEX.Aggregator.Common.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Ошибка загрузки обновления приложения.
        /// </summary>
        internal static string ApplicationUpdateError {
            get {
                return ResourceManager.GetString("ApplicationUpdateError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не заданы адрес веб-сервиса, имя пользователя или пароль.
        /// </summary>
        internal static string CredentialsNotSetErrorMessage {
            get {
                return ResourceManager.GetString("CredentialsNotSetErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сессия веб-сервиса недействительна.
        /// </summary>
        internal static string SessionInvalidErrorMessage {
            get {
                return ResourceManager.GetString("SessionInvalidErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ошибка связи с веб-сервисом.
        /// </summary>
        internal static string CommonWebExceptionMessage {
            get {
                return ResourceManager.GetString("CommonWebExceptionMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Загрузка списка новостей....
        /// </summary>
        internal static string LoadingNewsListNewsLoadStatus {
            get {
                return ResourceManager.GetString("LoadingNewsListNewsLoadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Загрузка новостей....
        /// </summary>
        internal static string LoadingContentNewsLoadStatus {
            get {
                return ResourceManager.GetString("LoadingContentNewsLoadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Загрузка завершена {0}.
        /// </summary>
        internal static string LoadCompleteNewsLoadStatus {
            get {
                return ResourceManager.GetString("LoadCompleteNewsLoadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Остановка загрузки....
        /// </summary>
        internal static string LoadStoppingNewsLoadStatus {
            get {
                return ResourceManager.GetString("LoadStoppingNewsLoadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Загрузка остановлена {0}.
        /// </summary>
        internal static string LoadStoppedListNewsLoadStatus {
            get {
                return ResourceManager.GetString("LoadStoppedListNewsLoadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ошибка загрузки {0}.
        /// </summary>
        internal static string ErrorOccuresNewsLoadStatus {
            get {
                return ResourceManager.GetString("ErrorOccuresNewsLoadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Новость {0} передана формату вывода {1}.
        /// </summary>
        internal static string FormatNewsProcessingErrorMsgTemplate {
            get {
                return ResourceManager.GetString("FormatNewsProcessingErrorMsgTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ошибка передачи новостей источника {0} форматам вывода.
        /// </summary>
        internal static string PushNewsProcessingErrorMsgTemplate {
            get {
                return ResourceManager.GetString("PushNewsProcessingErrorMsgTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Проверка обновлений.
        /// </summary>
        internal static string UpdateCheckStarted {
            get {
                return ResourceManager.GetString("UpdateCheckStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Выпуск {0} издания «{1}» в формате {2} не найден.
        /// </summary>
        internal static string IssueFormatNotFound {
            get {
                return ResourceManager.GetString("IssueFormatNotFound", resourceCulture);
            }
        }
    }
}
