/*
 * Holds application settings shared through a single static Current instance. Proxy and SMTP
 * settings are replaced as whole objects, and each replacement raises SettingsChanged. Culture,
 * version and update folder come from the subclass.
 */
using System;
using System.Globalization;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects
{
    /// <summary>
    /// Настройки приложения, общие для всех его частей.
    /// </summary>
    public abstract class ApplicationSettingsContext
    {
        private ProxyConfiguration proxyConfiguration;
        private SmtpSettings smtpSettings;

        /// <summary>
        /// Null until something assigns it.
        /// </summary>
        public static ApplicationSettingsContext Current { get; set; }

        protected ApplicationSettingsContext(ProxyConfiguration proxyConfiguration, SmtpSettings smtpSettings)
        {
            this.proxyConfiguration = proxyConfiguration;
            this.smtpSettings = smtpSettings;
        }

        /// <summary>
        /// Изменение вызывает SettingsChanged.
        /// </summary>
        public ProxyConfiguration ProxyConfiguration
        {
            get { return proxyConfiguration; }
            set
            {
                // The event fires on every assignment, even when the same object or null is set.
                // Changing properties of the object itself raises nothing.
                proxyConfiguration = value;
                OnSettingsChanged();
            }
        }

        /// <summary>
        /// Изменение вызывает SettingsChanged.
        /// </summary>
        public SmtpSettings SmtpSettings
        {
            get { return smtpSettings; }
            set
            {
                smtpSettings = value;
                OnSettingsChanged();
            }
        }

        public abstract CultureInfo CultureInfo { get; }

        public abstract Version ApplicationVersion { get; }

        /// <summary>
        /// Папка, в которую загружается обновление.
        /// </summary>
        public abstract string UpdateFolder { get; }

        public event EventHandler SettingsChanged;

        private void OnSettingsChanged()
        {
            // The delegate is copied first, so a handler removed on another thread cannot leave a
            // null to invoke.
            var handler = SettingsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
