using System;
using System.Net;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration
{
    /// <summary>
    /// Настройки прокси-сервера.
    /// </summary>
    [Serializable]
    public class ProxyConfiguration
    {
        public ProxyConfiguration(IWebProxy proxy)
        {
            Proxy = proxy;
        }

        /// <summary>
        /// Прямое соединение, без прокси.
        /// </summary>
        public static ProxyConfiguration NoProxy
        {
            get { return new ProxyConfiguration(new WebProxy()); }
        }

        /// <summary>
        /// Прокси из настроек системы.
        /// </summary>
        public static ProxyConfiguration DefaultProxySettings
        {
            get { return new ProxyConfiguration(WebRequest.DefaultWebProxy); }
        }

        public IWebProxy Proxy { get; private set; }
    }
}
