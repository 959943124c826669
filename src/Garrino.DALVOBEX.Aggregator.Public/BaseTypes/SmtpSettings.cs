/*
 * Mutable, serializable SMTP connection settings: host, port, login, password, sender and SSL
 * flag.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    /// <summary>
    /// Настройки SMTP-сервера.
    /// </summary>
    [Serializable]
    public class SmtpSettings
    {
        public string Host { get; set; }
        /// <summary>
        /// No range check is made here; the value stays zero until it is set.
        /// </summary>
        public int Port { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string From { get; set; }
        public bool EnableSsl { get; set; }
    }
}
