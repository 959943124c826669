/*
 * Builds an NLog logger from a LogConfiguration loaded through the configuration manager, and
 * writes exceptions and plain messages to email, the Windows event log and daily files. The Logger
 * property assembles a LoggingConfiguration from the enabled targets on first use, installs it in
 * LogManager and caches the logger. UpdateConfiguration drops the cached file target, mail target
 * and logger, so the next write rebuilds them. The constructor loads the configuration first, then
 * starts an hourly timer that deletes dated log files older than the retention period.
 */
using System;
using System.Diagnostics;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using System.Threading;
using System.IO;
using System.Text;
using System.Globalization;

namespace Garrino.DALVOBEX.Aggregator.Logging
{
    public class Log : ImmortalMarshalByRefObject, ILog
    {
        private IConfigurationManager configurationManager;
        private MailTarget _mailTarget;
        private EventLogTarget _eventLogTarget;
        private FileTarget _fileTarget;
        private Logger _logger;
        /// <summary>
        /// Keeping the timer in a field keeps it referenced, so the garbage collector does not
        /// collect it and stop the hourly cleanup.
        /// </summary>
        private Timer _timer;

        private SmtpSettings SmtpSettings
        {
            get
            {
                return ApplicationSettingsContext.Current.SmtpSettings;
            }
        }

        private MailTarget MailTarget
        {
            get
            {
                // Substitutes a default LogConfiguration when none is set, because LogEmailTo is
                // read below.
                if (this.LogConfiguration == null)
                {
                    this.LogConfiguration = new LogConfiguration();
                }

                // Built once and cached until UpdateConfiguration clears the field; settings
                // changed in between do not reach the target.
                if (this._mailTarget == null)
                {
                    this._mailTarget = new MailTarget {Layout = "Ошибка в системе доставки новостей Медиалинк. \\n [${date:format=dd.MM.yyyy HH\\:mm\\:ss}] ${message}", SmtpAuthentication = SmtpAuthenticationMode.Basic};
                    // Each SMTP value replaces the target's default only when present; a Port of 0
                    // counts as not set.
                    if (SmtpSettings.Login != null)
                    {
                        _mailTarget.SmtpUserName = SmtpSettings.Login;
                    }

                    if (SmtpSettings.Password != null)
                    {
                        _mailTarget.SmtpPassword = SmtpSettings.Password;
                    }

                    if (SmtpSettings.Port != 0)
                    {
                        _mailTarget.SmtpPort = SmtpSettings.Port;
                    }

                    if (SmtpSettings.Host != null)
                    {
                        _mailTarget.SmtpServer = SmtpSettings.Host;
                    }

                    _mailTarget.EnableSsl = SmtpSettings.EnableSsl;
                    if (SmtpSettings.From != null)
                    {
                        _mailTarget.From = SmtpSettings.From;
                    }

                    if (LogConfiguration.LogEmailTo != null)
                    {
                        _mailTarget.To = LogConfiguration.LogEmailTo;
                    }

                    _mailTarget.Subject = "Сообщение об ошибке";
                }

                return this._mailTarget;
            }
        }

        private EventLogTarget EventLogTarget
        {
            get
            {
                // Created once and never reset, since its log name, source and layout do not
                // depend on configuration.
                return this._eventLogTarget ?? (this._eventLogTarget = new EventLogTarget
                {
                    Log = "Application",
                    Source = "SolteRen",
                    Layout = "${message}"
                });
            }
        }

        private FileTarget FileTarget
        {
            get
            {
                // The ${shortdate} renderer gives one file per day named in yyyy-MM-dd form, the
                // same pattern GetDateFromFileName parses when deleting old files.
                return this._fileTarget ?? (this._fileTarget = new FileTarget
                {
                    FileName = string.Format("{0}/{1}", LogConfiguration.LogCatalog, "${shortdate}.log"),
                    Layout = "[${date:format=dd.MM.yyyy HH\\:mm\\:ss}] ${message}"
                });
            }
        }
        private Logger Logger
        {
            get
            {
                if (this._logger == null)
                {
                    var loggingConfiguration = new LoggingConfiguration();

                    if (LogConfiguration.UseEmailLog)
                    {
                        var emailLoggingRule = new LoggingRule("*", LogLevel.Error, this.MailTarget);
                        // Without both a recipient and a sender the email rule is not added, so
                        // email logging stays off even when UseEmailLog is true.
                        if (MailTarget.To != null && MailTarget.From != null)
                        {
                            loggingConfiguration.LoggingRules.Add(emailLoggingRule);
                        }
                    }

                    if (LogConfiguration.UseEventLog)
                    {
                        var errorEventLoggingRule = new LoggingRule("*", LogLevel.Error, this.EventLogTarget);
                        // The Info rule stops below Error, so each event reaches the target once.
                        var infoEventLoggingRule = new LoggingRule("*", LogLevel.Info, LogLevel.Warn, this.EventLogTarget);

                        loggingConfiguration.LoggingRules.Add(errorEventLoggingRule);
                        loggingConfiguration.LoggingRules.Add(infoEventLoggingRule);
                    }

                    if (LogConfiguration.UseFileLog)
                    {
                        var errorFileLoggingRule = new LoggingRule("*", LogLevel.Error, this.FileTarget);
                        // As with the event log, the Info rule stops below Error.
                        var infoFileLoggingRule = new LoggingRule("*", LogLevel.Info, LogLevel.Warn, this.FileTarget);

                        loggingConfiguration.LoggingRules.Add(errorFileLoggingRule);
                        loggingConfiguration.LoggingRules.Add(infoFileLoggingRule);
                    }

                    // Replaces the process-wide NLog configuration, so every logger in the process
                    // now follows these rules; the "*" pattern matches this class's logger name.
                    LogManager.Configuration = loggingConfiguration;
                    _logger = LogManager.GetCurrentClassLogger();
                }

                return this._logger;
            }
        }

        public Log(IConfigurationManager cfgManager)
        {
            this.configurationManager = cfgManager;
            this.InitConfiguration();
            // Due time 0 runs the first cleanup at once; the period of 1000 * 60 * 60 ms repeats
            // it every hour on a thread-pool thread.
            _timer = new Timer(DeleteFileLog, null, 0, 1000 * 60 * 60);
        }

        public LogConfiguration LogConfiguration { get; set; }

        public void WriteToLog(Exception exception, string additionalInfo = null)
        {
            var msg = new StringBuilder();
            // Exceptions of the aggregator's own type get a numeric code header instead of their
            // message, e.g. ModuleCode 3 and ErrorCode 12 print as "3.12".
            var bex = exception as BaseAggregatorException;

            msg.AppendLine("------------------ Начало ошибки ------------------");
            if (bex == null)
            {
                msg.AppendLine(exception.Message);
            }
            else
            {
                msg.AppendLine(string.Format(" Код ошибки: {0}.{1} ", (int)bex.ModuleCode, (int)bex.ErrorCode));
            }

            if (ApplicationSettingsContext.Current != null)
            {
                msg.AppendLine(string.Format("\n Версия приложения: {0}\n ", ApplicationSettingsContext.Current.ApplicationVersion.ToString()));
            }

            if (!string.IsNullOrEmpty(additionalInfo))
            {
                msg.AppendLine(string.Format("\n Дополнительная информация: {0}\n ", additionalInfo));
            }

            // The outer exception's message and stack trace are added first, then the loop below
            // appends each inner exception outermost-first, separated by blank lines.
            LogException(exception, msg);

            var innerException = exception.InnerException;
            while (innerException != null)
            {
                msg.AppendLine("");
                this.LogException(innerException, msg);
                innerException = innerException.InnerException;
            }

            msg.AppendLine("------------------ Конец ошибки ------------------");
            try
            {
                // The whole report goes out as one Error event, so it reaches every enabled
                // target, email included.
                this.Logger.Error(msg);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The text is prefixed and, when an application context exists, suffixed with the
        /// application version before the severity is mapped to an NLog level.
        /// </summary>
        public void WriteToLog(string additionalInfo, TraceEventType severity = TraceEventType.Information)
        {
            additionalInfo = String.Format("Информация: {0}", additionalInfo);
            if (ApplicationSettingsContext.Current != null)
            {
                additionalInfo = additionalInfo + string.Format("\n Версия приложения: {0}\n ", ApplicationSettingsContext.Current.ApplicationVersion.ToString());
            }
            switch (severity)
            {
                // Fatal lies above Error, so critical messages match the Error rules and also go
                // to email.
                case TraceEventType.Critical:
                    this.Logger.Fatal(additionalInfo);
                    break;
                case TraceEventType.Error:
                    this.Logger.Error(additionalInfo);
                    break;
                case TraceEventType.Warning:
                    this.Logger.Warn(additionalInfo);
                    break;
                case TraceEventType.Information:
                    this.Logger.Info(additionalInfo);
                    break;
                // Verbose, and any type not listed, is written at Info, which the Info-to-Warn
                // rules accept.
                case TraceEventType.Verbose:
                    this.Logger.Info(additionalInfo);
                    break;
                default:
                    this.Logger.Info(additionalInfo);
                    break;
            }
        }

        /// <summary>
        /// Debug text is written only when LogDebugInfo is set, and then at Info level through the
        /// Verbose mapping.
        /// </summary>
        public void LogDebug(string message)
        {
            if (LogConfiguration.LogDebugInfo)
            {
                WriteToLog(message, TraceEventType.Verbose);
            }
        }

        /// <summary>
        /// Saves the current LogConfiguration through the converter, then clears the cached pieces
        /// so the next Logger access rebuilds targets and rules from it.
        /// </summary>
        public void UpdateConfiguration()
        {
            configurationManager.GetConverter().UpdateConfigurationManager(LogConfiguration);
            _fileTarget = null;
            _mailTarget = null;
            _logger = null;
        }

        private void LogException(Exception exception, StringBuilder message)
        {
            message.AppendLine(exception.Message);
            if (!string.IsNullOrEmpty(exception.StackTrace))
            {
                message.AppendLine(string.Format("\nStackTrace: {0}\n", exception.StackTrace));
            }
        }

        /// <summary>
        /// Any exception while loading falls back to a default LogConfiguration, so the constructor
        /// does not fail on missing or unreadable settings.
        /// </summary>
        private void InitConfiguration()
        {
            try
            {
                LogConfiguration =
                    this.configurationManager.GetConverter().LoadConfigurationByKey(new LogConfiguration().ConfigurationKey, 
                    typeof(LogConfiguration)) as LogConfiguration;
            }
            catch
            {
                LogConfiguration = new LogConfiguration();
            }
        }

        private void DeleteFileLog(object obj)
        {
            // Cleanup needs both file logging and file deletion enabled; otherwise the timer tick
            // does nothing.
            if (!LogConfiguration.UseFileLog || !LogConfiguration.DeleteLogFile)
            {
                return;
            }

            // Creating a missing directory keeps GetFiles from throwing.
            DirectoryInfo dir = new DirectoryInfo(LogConfiguration.LogCatalog);
            if (!dir.Exists)
            {
                dir.Create();
            }

            foreach (FileInfo fileInfo in dir.GetFiles())
            {
                // Files whose names are not a yyyy-MM-dd date come back as MinValue and are left
                // alone.
                var fileDate = GetDateFromFileName(Path.GetFileNameWithoutExtension(fileInfo.Name));
                // Age is measured from the midnight that starts the file's date; with LogFileTime
                // 7, the file from seven days ago is deleted on the first tick after midnight
                // today, because its age is then just over seven days.
                if (fileDate != DateTime.MinValue && DateTime.Now - fileDate.Date > new TimeSpan(LogConfiguration.LogFileTime, 0, 0, 0))
                {
                    fileInfo.Delete();
                }
            }
        }

        private static DateTime GetDateFromFileName(string fileName)
        {
            DateTime date = DateTime.MinValue;
            // A null provider means the current culture; on failure TryParseExact leaves date as
            // MinValue, which callers treat as "not a log file".
            DateTime.TryParseExact(fileName, "yyyy-MM-dd", null, DateTimeStyles.None, out date);

            return date;
        }
    }
}
