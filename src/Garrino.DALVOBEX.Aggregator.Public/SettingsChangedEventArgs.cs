/*
 * Event data for the client's SettingsChanged event. It carries only the new user name and URL,
 * never the password, and both are set once in the constructor.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.Public
{
    /// <summary>
    /// Новые имя пользователя и адрес веб-сервиса.
    /// </summary>
    [Serializable]
    public class SettingsChangedEventArgs : EventArgs
    {
        public SettingsChangedEventArgs(string userName, string webServiceUrl)
        {
            UserName = userName;
            WebServiceUrl = webServiceUrl;
        }

        public string UserName { get; private set; }
        public string WebServiceUrl { get; private set; }
    }
}
