/*
 * Runs a single, process-wide news aggregator. Initialize loads the stored configuration, builds
 * the proxy and SMTP context, the web service client, the logger and the plugin manager, then arms
 * a daily update timer and, when credentials exist, starts polling. Each poll runs on a timer: it
 * fans the active data sources out to pool threads, passes every product to the source's active
 * output formats and records failures, then re-arms the timer and saves configuration. Status,
 * state and configuration saves share the instance monitor, while the poll timer and each poll
 * pass share instanceLocker. Callers observe progress only through the public properties and the
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.Common.Configuration;
using Garrino.DALVOBEX.Aggregator.Common.Net;
using Garrino.DALVOBEX.Aggregator.Common.Properties;
using Garrino.DALVOBEX.Aggregator.Configuration;
using Garrino.DALVOBEX.Aggregator.Configuration.Exceptions;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Exceptions;
using Garrino.DALVOBEX.Aggregator.Logging;
using Garrino.DALVOBEX.Aggregator.PluginManagement;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Containers;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Helpers;
using Garrino.DALVOBEX.Aggregator.Utilites;
using Garrino.DALVOBEX.Aggregator.Utilites.DataStructs;
using Garrino.DALVOBEX.Aggregator.WebServiceUpdates;
using AggregatorStates = Garrino.DALVOBEX.Aggregator.Common.Enums.AggregatorStates;
using NewsLoadStatuses = Garrino.DALVOBEX.Aggregator.Common.Enums.NewsLoadStatuses;

namespace Garrino.DALVOBEX.Aggregator.Common
{
    /// <summary>
    ///     Aggregator - "Singleton-object" класса
    /// </summary>
    public class Aggregator : ImmortalMarshalByRefObject
    {
        #region Constants

        private const long END_OF_THE_DAY_TICKS = 863999999999;

        #endregion

        #region Fields

        /// <summary>
        /// Guards only the first creation of the shared instance in Current; it is static because
        /// no instance exists yet at that point.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Serialises Initialize, Start, each poll pass in GetNews, SetTimer and the dispose step
        /// of Stop, so the poll timer is never swapped or disposed while a pass is running.
        /// </summary>
        private readonly object instanceLocker = new object();
        /// <summary>
        /// Keeps concurrent refreshes of the server plugin list apart; no other member takes it.
        /// </summary>
        private readonly object updateLocker = new object();
        /// <summary>
        /// Holds the formatted "date time - headline" lines shown by LastLoadedNewsHeadlines; pool
        /// threads of one poll pass add to it concurrently.
        /// </summary>
        private UnExpandableList<string> loadedNewsList;
        /// <summary>
        /// Drives GetNews; it is null before Start and after Stop, and GetNews treats null as
        /// "stopped" and returns.
        /// </summary>
        private Timer processTimer;

        /// <summary>
        /// Fires PerformUpdate at the configured time of day; it is created only by a full
        /// Initialize.
        /// </summary>
        private Timer updatesTimer;

        private static Aggregator _current;
        /// <summary>
        /// Lets the "loading content" status be raised once per poll pass; SetNewsLoadStatus sets
        /// it and the finally block of GetNews clears it.
        /// </summary>
        private bool contentLoadingStatusSet;
        private IConfigurationManager configurationManager;
        private PluginManager pluginManager;
        private IUpdatesInstaller updatesInstaller;
        private IPluginsInstaller pluginsInstaller;

        #endregion

        #region Singleton objects implementation

        /// <summary>
        /// Private, so Current is the only way to get the instance; the headline list is sized from
        /// Settings.Default.LastLoadedNewsCount.
        /// </summary>
        private Aggregator()
        {
            // DateTime.MinValue means "never loaded"; the date helpers below turn it into null
            // instead of a date.
            LastNewsLoadTime = DateTime.MinValue;
            State = AggregatorStates.Stopped;
            loadedNewsList = new UnExpandableList<string>(Settings.Default.LastLoadedNewsCount);
        }

        /// <summary>
        /// Double-checked creation: the unlocked test skips the lock once the instance exists, and
        /// the second test inside the lock stops two threads that both saw null from building two
        /// instances.
        /// </summary>
        public static Aggregator Current
        {
            get
            {
                if (_current == null)
                {
                    lock (locker)
                    {
                        if (_current == null)
                        {
                            // Interlocked.Exchange publishes the fully built instance with a
                            // memory barrier, so a thread on the unlocked path never sees a
                            // half-built object.
                            Interlocked.Exchange(ref _current, new Aggregator());
                        }
                    }
                }

                return _current;
            }
        }

        #endregion

        #region Public properties

        public string[] LastLoadedNewsHeadlines
        {
            // Returns a snapshot array, so callers can enumerate it while pool threads keep adding
            // lines.
            get { return loadedNewsList.ToArray(); }
        }

        public NewsLoadStatuses NewsLoadStatus { get; private set; }

        public string NewsLoadStatusString { get; private set; }

        public DateTime LastNewsLoadTime { get; private set; }

        public AggregatorStates State { get; private set; }

        /// <summary>
        /// True when any active data source reports failed news; false when there are no active
        /// sources. It needs pluginManager, so it is usable only after Initialize.
        /// </summary>
        public bool HasFailedNews
        {
            get
            {
                return pluginManager.GetActiveDataSources().Any(x => x.HasFailedNews);
            }
        }

        public AggregatorConfiguration Configuration { get; private set; }

        public ILog Logger { get; private set; }

        public IBriraraWebServiceClient BriraraWebServiceClient { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised with a null sender after each product is handled; it fires on the pool thread
        /// that handled that product.
        /// </summary>
        public event EventHandler NewsLoaded;

        public event EventHandler Stopped;

        /// <summary>
        /// Raised when credentials are missing or the web service denies access; the poll timer is
        /// then not re-armed, so polling stays paused until Start is called again.
        /// </summary>
        public event EventHandler<AggregatorExceptionEventArgs> LoginFailed;

        public event EventHandler<AggregatorExceptionEventArgs> HandledExceptionOccurs;

        public event EventHandler StatusChanged;

        public event EventHandler BriraraWebServiceConfigurationChanged;

        public event EventHandler ApplicationUpdateDowloaded;

        #endregion

        #region Public API

        /// <summary>
        ///     Initialize the Aggregator with configuration
        /// </summary>
        public void Initialize(bool fullInit = true)
        {
            // Order matters: Configuration must be loaded before the proxy and SMTP settings are
            // built from it, the settings context must exist before the client reads its proxy,
            // and the logger must exist before the plugin manager and installers receive it.
            lock (instanceLocker)
            {
                InitConfiguration();
                ApplicationSettingsContext.Current = new AggregatorSettingsContext(GetProxySettings(), GetSmtpSettings());
                Resources.Culture = ApplicationSettingsContext.Current.CultureInfo;

                BriraraWebServiceClient = new BriraraWebServiceClient(Configuration.BRIRARAWebServiceUrl,
                    ApplicationSettingsContext.Current.ProxyConfiguration.Proxy,
                    Configuration.BRIRARAWebServiceUserName, Configuration.BRIRARAWebServicePassword);
                // Copies the client's current URL, user name and password back into Configuration
                // in memory only; they reach storage at the next SaveConfiguration, for example at
                // the end of a successful poll pass.
                BriraraWebServiceClient.SettingsChanged += (sender, args) =>
                {
                    Configuration.BRIRARAWebServiceUrl = BriraraWebServiceClient.CurrentWebServiceUrl;
                    Configuration.BRIRARAWebServiceUserName = BriraraWebServiceClient.CurrentUserName;
                    Configuration.BRIRARAWebServicePassword = BriraraWebServiceClient.CurrentUserPassword;
                    OnBriraraWebServiceConfigurationChanged(new EventArgs());
                };

                InitLogger();
                InitPlugins();
                pluginsInstaller = new WebServicePluginsInstaller(Logger);
                updatesInstaller = new WebServiceUpdatesInstaller(Logger);

                // A partial Initialize (fullInit false) builds the objects but skips cleanup, the
                // update timer, the configuration upload and auto-start.
                if (fullInit)
                {
                    CleanupOutputFormats();
                    // The first update fires after the span from now until
                    // Settings.Default.UpdateTime, and that same span is used as the period;
                    // PerformUpdate recomputes both each time it runs.
                    TimeSpan updateTimeSpan = DateTimeUtils.GetTimeSpanToTimeOfDay(DateTime.Now, Settings.Default.UpdateTime);
                    updatesTimer = new Timer(state => PerformUpdate(), null, updateTimeSpan, updateTimeSpan);

                    SendPluginsConfiguration();

                    // Polling starts on its own only when the URL, user name and password are all
                    // non-empty; otherwise Start has to be called explicitly.
                    if (!string.IsNullOrEmpty(Configuration.BRIRARAWebServiceUrl) &&
                        !string.IsNullOrEmpty(Configuration.BRIRARAWebServiceUserName) &&
                        !string.IsNullOrEmpty(Configuration.BRIRARAWebServicePassword))
                    {
                        Start();
                    }
                }
            }
        }

        /// <summary>
        /// Installs an update only when CheckUpdate reports one, and raises
        /// ApplicationUpdateDowloaded only if InstallUpdate returns without throwing. Every
        /// exception is logged, never rethrown.
        /// </summary>
        public void UpdateApplication()
        {
            try
            {
                if (updatesInstaller.CheckUpdate())
                {
                    updatesInstaller.InstallUpdate();
                    OnApplicationUpdateDowloaded(new EventArgs());
                }
            }
            catch (ApplicationUpdateException ex)
            {
                Logger.WriteToLog(ex);
            }
            catch (Exception ex)
            {
                // Exceptions that are not ApplicationUpdateException are wrapped with the download
                // error code, so the log always carries an update error.
                Logger.WriteToLog(new ApplicationUpdateException(Resources.ApplicationUpdateError, ex, ErrorCode.AggregatorApplicationUpdateDownloadingError));
            }
        }

        /// <summary>
        /// Forces a fresh fetch of the server's plugin list; the result is not kept here, and
        /// failures are only logged.
        /// </summary>
        public void UpdateServerPluginsInfo()
        {
            try
            {
                lock (updateLocker)
                {
                    pluginsInstaller.GetAvailablePlugins(true);
                }
            }
            catch (PluginUpdateException ex)
            {
                Logger.WriteToLog(ex);
            }
            catch (Exception)
            {
                // The caught exception is not attached; only the server-check error code is
                // logged.
                Logger.WriteToLog(new PluginUpdateException(ErrorCode.AggregatorPluginUpdateServerCheckError));
            }
        }

        /// <summary>
        /// Needs configurationManager, so it must run after InitConfiguration; otherwise it throws
        /// with the LogConfigurationManagerNotInitialized code.
        /// </summary>
        private void InitLogger()
        {
            if (configurationManager == null)
            {
                throw new BaseAggregatorException(ErrorCode.LogConfigurationManagerNotInitialized, ModuleCode.AggregatorModuleCode);
            }

            Logger = new Log(configurationManager);
        }

        /// <summary>
        /// Writes the in-memory Configuration into the configuration manager only; nothing is saved
        /// to storage here.
        /// </summary>
        public void SaveAggregatorConfiguration()
        {
            configurationManager.GetConverter().UpdateConfigurationManager(Configuration);
        }

        /// <summary>
        /// Locks the instance monitor, the same lock used by SetStateSafe and SetNewsLoadStatus.
        /// The steps run in order: push Configuration, rebuild proxy and SMTP from it, refresh the
        /// logger, save to storage, then hand the new settings to every plugin.
        /// </summary>
        public void SaveConfiguration(bool sendToServer = false)
        {
            lock (this)
            {
                SaveAggregatorConfiguration();

                ApplicationSettingsContext.Current.ProxyConfiguration = GetProxySettings();
                ApplicationSettingsContext.Current.SmtpSettings = GetSmtpSettings();
                Logger.UpdateConfiguration();

                configurationManager.SaveConfiguration();
                pluginManager.SetPluginsProxySettings(ApplicationSettingsContext.Current.ProxyConfiguration);
                pluginManager.SetPluginsSmtpSettings(ApplicationSettingsContext.Current.SmtpSettings);
                pluginManager.SetPluginLogSettings(Logger);

                // Uploading the plugin configuration is opt-in; the save that GetNews does after
                // each pass does not upload it.
                if (sendToServer)
                {
                    SendPluginsConfiguration();
                }
            }
        }

        /// <summary>
        /// Copies the plugin manager's active keys into a new list, so later changes made by the
        /// manager do not show up in Configuration until this is called again.
        /// </summary>
        public void UpdateActivePluginKeys()
        {
            Configuration.ActivePluginsKeys = new List<Guid>(pluginManager.ActivePluginsKeys);
        }


        public void Start()
        {
            // The state becomes Started before the timer exists, so a caller reading State can
            // briefly see Started while no pass has run yet.
            SetStateSafe(AggregatorStates.Started);

            // The first pass runs at once on a pool thread, then every NewsLoadPeriodSeconds. A
            // timer of an earlier Start is disposed first, so it cannot go on polling.
            lock (instanceLocker)
            {
                if (processTimer != null)
                {
                    processTimer.Dispose();
                }

                processTimer = new Timer(GetNews, null,
                    TimeSpan.Zero, new TimeSpan(0, 0, Settings.Default.NewsLoadPeriodSeconds));
            }
        }

        /// <summary>
        /// Returns at once; the timer is disposed in the background, and Stopped and LoadStopped
        /// follow only after that.
        /// </summary>
        public void Stop()
        {
            if (State == AggregatorStates.Stopped)
            {
                return;
            }

            SetStateSafe(AggregatorStates.Stopping);
            SetNewsLoadStatus(NewsLoadStatuses.LoadStopping);

            // Waits on instanceLocker, so a poll pass that is running finishes before the timer is
            // disposed. Setting the field to null makes any callback already queued return without
            // work.
            AsyncCallback callback = ar =>
            {
                lock (instanceLocker)
                {
                    if (processTimer != null)
                    {
                        processTimer.Dispose();
                        processTimer = null;
                    }
                }
            };
            // The delegate runs asynchronously; the completion callback then sets the Stopped
            // state, raises Stopped and sets the LoadStopped status, in that order.
            callback.BeginInvoke(null, ar =>
            {
                SetStateSafe(AggregatorStates.Stopped);
                OnStopped(new EventArgs());
                SetNewsLoadStatus(NewsLoadStatuses.LoadStopped);
            }, null);
        }

        /// <summary>
        /// Timer callback for one poll pass. It holds instanceLocker for the whole pass, so passes
        /// never overlap with each other or with Start, Stop and SetTimer.
        /// </summary>
        private void GetNews(object state)
        {
            lock (instanceLocker)
            {
                try
                {
                    if (processTimer == null)
                    {
                        return;
                    }

                    // Pauses the timer while the pass runs; every path that continues polling
                    // re-arms it with SetTimer.
                    processTimer.Change(Timeout.Infinite, Timeout.Infinite);

                    var handles = new List<EventWaitHandle>();

                    SetNewsLoadStatus(NewsLoadStatuses.LoadingNewsList);

                    foreach (DataSourceWrapper dsProvider in pluginManager.GetActiveDataSources())
                    {
                        // One manual-reset handle per source; the finally block of the work item
                        // sets it even when ProcessDataSource throws, so WaitAll cannot hang on a
                        // failed source.
                        var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
                        try
                        {
                            // Copies the loop variable into a local, so each queued lambda
                            // captures its own source.
                            DataSourceWrapper wrapper = dsProvider;
                            ThreadPool.QueueUserWorkItem(
                                resultObj =>
                                {
                                    try
                                    {
                                        ProcessDataSource(wrapper);
                                    }
                                    finally
                                    {
                                        waitHandle.Set();
                                    }
                                });
                        }
                        catch (NotSupportedException ex)
                        {
                            Current.Logger.WriteToLog(new BaseAggregatorException(null, ex, ErrorCode.SomeExceptionOccurred, ModuleCode.AggregatorModuleCode));
                            waitHandle.Set();
                        }
                        handles.Add(waitHandle);
                    }

                    // WaitAll is skipped when there are no active sources; the pass still
                    // completes and re-arms the timer.
                    if (handles.Count > 0)
                    {
                        EventWaitHandle.WaitAll(handles.ToArray());
                        handles.ForEach(handle => handle.Close());
                    }

                    // Reached only after every source has finished. The pass is then marked
                    // complete, the next pass is scheduled NewsLoadPeriodSeconds ahead, and plugin
                    // and aggregator configuration are saved.
                    LastNewsLoadTime = DateTime.Now;
                    SetNewsLoadStatus(NewsLoadStatuses.LoadComlete);
                    SetTimer(0, Settings.Default.NewsLoadPeriodSeconds);

                    pluginManager.SavePluginsConfigurations();
                    SaveConfiguration();

                }
                catch (CriticalParametersNotSetException ex)
                {
                    SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                    OnLoginFailed(new AggregatorExceptionEventArgs(Resources.CredentialsNotSetErrorMessage));
                    OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, Resources.CredentialsNotSetErrorMessage));
                }
                catch (WebServiceAccessDeniedException ex)
                {
                    SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                    OnLoginFailed(new AggregatorExceptionEventArgs(ex.Message));
                    OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, ex.Message));
                }
                catch (WebServiceSessionInvalidException ex)
                {
                    SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                    Current.Logger.WriteToLog(Resources.SessionInvalidErrorMessage, TraceEventType.Error);
                    OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, Resources.SessionInvalidErrorMessage));
                    // Retries after 15 seconds: SetTimer(0, 15) builds TimeSpan(0, 0, 0, 15) for
                    // both the due time and the period, and the next pass pauses the timer again
                    // at its start.
                    SetTimer(0, 15);
                }
                catch (WebException ex)
                {
                    SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                    Current.Logger.WriteToLog(Resources.CommonWebExceptionMessage, TraceEventType.Error);
                    OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, Resources.CommonWebExceptionMessage));
                    SetTimer(0, 15);
                }
                catch (Exception ex)
                {
                    SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                    Current.Logger.WriteToLog(new BaseAggregatorException(null, ex, ErrorCode.SomeExceptionOccurred, ModuleCode.AggregatorModuleCode));
                    SetTimer(0, 15);
                }
                finally
                {
                    // Runs on every path, so the next pass raises the "loading content" status
                    // afresh.
                    contentLoadingStatusSet = false;
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread for one source and reports errors only through status, log and
        /// events; nothing is rethrown to GetNews.
        /// </summary>
        private void ProcessDataSource(DataSourceWrapper dsWrapper)
        {
            // Для каждого нового сообщения
            try
            {
                using (ResultEnumerator iterator = dsWrapper.GetProducts())
                {
                    // A null enumerator means this source has nothing to load in this pass; its
                    // plugin configuration is then not saved.
                    if (iterator == null)
                    {
                        return;
                    }

                    while (iterator.MoveNext())
                    {
                        // Only the first product of a pass raises LoadingContent and the
                        // StatusChanged event that goes with it, because SetNewsLoadStatus sets
                        // the flag.
                        if (!contentLoadingStatusSet)
                        {
                            SetNewsLoadStatus(NewsLoadStatuses.LoadingContent);
                        }

                        foreach (OutputFormatWrapper ofWrapper in pluginManager.GetActiveFormatsForDataSource(dsWrapper.PluginKey))
                        {
                            // A failure in any one format marks the news id as failed on the data
                            // source and sets the error status, but the remaining formats still
                            // get the product.
                            if (!ProcessOutputFormat(ofWrapper, iterator.Current))
                            {
                                dsWrapper.AddFailedNewsId(iterator.Current.Id);
                                SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                            }
                        }

                        // The headline is recorded even when some format failed for it.
                        loadedNewsList.Add(GetLoadedNewsInfo(iterator.Current.PublicationTime, iterator.Current.Headline));
                        OnNewsLoaded(new EventArgs());
                    }
                }

                // Plugin configuration for the source is saved only when the whole enumeration
                // ends without an exception.
                pluginManager.SavePluginConfiguration(dsWrapper);
            }
            catch (CriticalParametersNotSetException ex)
            {
                SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                OnLoginFailed(new AggregatorExceptionEventArgs(Resources.CredentialsNotSetErrorMessage));
                OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, Resources.CredentialsNotSetErrorMessage));
            }
            catch (WebServiceAccessDeniedException ex)
            {
                SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                OnLoginFailed(new AggregatorExceptionEventArgs(ex.Message));
                OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, ex.Message));
            }
            catch (WebServiceSessionInvalidException ex)
            {
                SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                Current.Logger.WriteToLog(Resources.SessionInvalidErrorMessage, TraceEventType.Error);
                OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, Resources.SessionInvalidErrorMessage));
            }
            catch (WebException ex)
            {
                SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                Current.Logger.WriteToLog(Resources.CommonWebExceptionMessage, TraceEventType.Error);
                OnHandledExceptionOccurs(new AggregatorExceptionEventArgs(ex, Resources.CommonWebExceptionMessage));
                // After a network error, this source is made to sleep for
                // Settings.Default.DefaultFailedTimeout; other sources are not affected.
                dsWrapper.Sleep(Settings.Default.DefaultFailedTimeout);
            }
            catch (Exception ex)
            {
                SetNewsLoadStatus(NewsLoadStatuses.ErrorOccures);
                Current.Logger.WriteToLog(new BaseAggregatorException(null, ex, ErrorCode.SomeExceptionOccurred, ModuleCode.AggregatorModuleCode));
            }
        }

        /// <summary>
        /// Keeps the format's failed-id list current: a failure adds the id, and a later success
        /// for the same id removes it.
        /// </summary>
        private bool ProcessOutputFormat(OutputFormatWrapper ofWrapper, NewsProductInfo newsProduct)
        {
            if (!ofWrapper.ProcessNews(newsProduct))
            {
                ofWrapper.AddFailedNewsId(newsProduct.Id);
                return false;
            }

            ofWrapper.RemoveFailedNewsId(newsProduct.Id);
            return true;
        }

        public AggregatorPluginsConfigurator GetPluginsConfigurator()
        {
            return new AggregatorPluginsConfigurator(pluginManager, pluginsInstaller, Logger);
        }

        /// <summary>
        /// Sets both the due time and the period to minutes plus seconds; taking instanceLocker
        /// again is allowed because GetNews already holds it on the same thread and Monitor locks
        /// are reentrant.
        /// </summary>
        private void SetTimer(int minutes, int seconds)
        {
            lock (instanceLocker)
            {
                processTimer.Change(new TimeSpan(0, 0, minutes, seconds), new TimeSpan(0, 0, minutes, seconds));
            }
        }

        #endregion

        #region Private workers

        /// <summary>
        /// Locks the instance monitor, so the state cannot change midway through SaveConfiguration
        /// or SetNewsLoadStatus.
        /// </summary>
        private void SetStateSafe(AggregatorStates state)
        {
            lock (this)
            {
                State = state;
            }
        }

        /// <summary>
        /// Updates the enum and its display text together under the instance monitor, then raises
        /// StatusChanged outside the lock, so handlers run without holding it.
        /// </summary>
        private void SetNewsLoadStatus(NewsLoadStatuses newsLoadStatus)
        {
            lock (this)
            {
                NewsLoadStatus = newsLoadStatus;
                switch (newsLoadStatus)
                {
                    case NewsLoadStatuses.None:
                        NewsLoadStatusString = "";
                        break;
                    case NewsLoadStatuses.LoadingNewsList:
                        NewsLoadStatusString = Resources.LoadingNewsListNewsLoadStatus;
                        break;
                    case NewsLoadStatuses.LoadingContent:
                        // While stopping, LoadingContent still changes NewsLoadStatus but keeps
                        // the old text and leaves the once-per-pass flag unset.
                        if (State != AggregatorStates.Stopping)
                        {
                            NewsLoadStatusString = Resources.LoadingContentNewsLoadStatus;
                            contentLoadingStatusSet = true;
                        }

                        break;
                    case NewsLoadStatuses.LoadComlete:
                        // Completion, stop and error texts carry the current date and time, for
                        // example a short date followed by the long time.
                        NewsLoadStatusString = string.Format(Resources.LoadCompleteNewsLoadStatus, GetCurrentDateTimeString());
                        break;
                    case NewsLoadStatuses.LoadStopping:
                        NewsLoadStatusString = Resources.LoadStoppingNewsLoadStatus;
                        break;
                    case NewsLoadStatuses.LoadStopped:
                        NewsLoadStatusString = string.Format(Resources.LoadStoppedListNewsLoadStatus, GetCurrentDateTimeString());
                        break;
                    case NewsLoadStatuses.ErrorOccures:
                        NewsLoadStatusString = string.Format(Resources.ErrorOccuresNewsLoadStatus, GetCurrentDateTimeString());
                        break;
                }
            }

            OnStatusChanged(new EventArgs());
        }

        private string GetCurrentDateTimeString()
        {
            return GetDateTimeString(DateTime.Now);
        }

        /// <summary>
        /// Returns null for DateTime.MinValue, the value used for "never"; otherwise the long or
        /// short time of the current culture.
        /// </summary>
        private static string GetTimeString(DateTime date, bool isLong)
        {
            if (date != DateTime.MinValue)
            {
                return isLong ? date.ToLongTimeString() : date.ToShortTimeString();
            }

            return null;
        }

        /// <summary>
        /// Gives the short date plus the long time, or null for DateTime.MinValue.
        /// </summary>
        private static string GetDateTimeString(DateTime date)
        {
            if (date != DateTime.MinValue)
            {
                return string.Format("{0} {1}", date.ToShortDateString(), GetTimeString(date, true));
            }

            return null;
        }

        /// <summary>
        /// Prefixes the headline with its publication date and time, giving "date time - headline";
        /// a product whose time is DateTime.MinValue shows only the headline.
        /// </summary>
        private static string GetLoadedNewsInfo(DateTime newsPublicationTime, string newsHeader)
        {
            string publicationTimeString = GetDateTimeString(newsPublicationTime);
            if (!string.IsNullOrEmpty(publicationTimeString))
            {
                return string.Format("{0} - {1}", publicationTimeString, newsHeader);
            }

            return newsHeader;
        }

        /// <summary>
        /// With no stored configuration, an empty manager and a default AggregatorConfiguration are
        /// used, so the later steps always have objects to work with.
        /// </summary>
        private void InitConfiguration()
        {
            try
            {
                configurationManager = ConfigurationManager.LoadConfiguration();
                // A throwaway AggregatorConfiguration is created only to read its ConfigurationKey
                // for the lookup.
                Configuration = configurationManager.GetConverter().LoadConfigurationByKey(new AggregatorConfiguration().ConfigurationKey, typeof(AggregatorConfiguration)) as AggregatorConfiguration;
            }
            catch (ConfigurationNotFoundException)
            {
                configurationManager = new ConfigurationManager();
                Configuration = new AggregatorConfiguration();
            }
        }

        /// <summary>
        /// If building the configured plugin manager fails, the error is logged and a plugin
        /// manager made only from the logger, the configuration manager and the client takes its
        /// place, so the members that use pluginManager still have an object.
        /// </summary>
        private void InitPlugins()
        {
            try
            {
                pluginManager = new PluginManager(Configuration.PluginsFolder, Configuration.ActivePluginsKeys,
                    configurationManager, Logger, BriraraWebServiceClient);
                pluginManager.SetPluginsProxySettings(ApplicationSettingsContext.Current.ProxyConfiguration);
                pluginManager.SetPluginsSmtpSettings(ApplicationSettingsContext.Current.SmtpSettings);
                pluginManager.SetPluginLogSettings(Logger);

                // Subscribes only the sources active at this point; sources that become active
                // later are not subscribed here.
                foreach (DataSourceWrapper dsWrapper in pluginManager.GetActiveDataSources())
                {
                    dsWrapper.NewsLoaded += DataSourceOnNewsLoaded;
                }
            }
            catch (Exception ex)
            {
                Current.Logger.WriteToLog(new BaseAggregatorException(null, ex, ErrorCode.SomeExceptionOccurred, ModuleCode.AggregatorModuleCode));
                pluginManager = new PluginManager(Logger, configurationManager, BriraraWebServiceClient);
            }
        }

        /// <summary>
        /// Handles news pushed by a data source: on a pool thread it writes one information entry
        /// per active output format of that source, giving the news id and the format's plugin
        /// name.
        /// </summary>
        private void DataSourceOnNewsLoaded(object sender, NewsLoadedEventArgs newsLoadedEventArgs)
        {
            try
            {
                ThreadPool.QueueUserWorkItem(state =>
                {
                    foreach (OutputFormatWrapper ofWrapper in pluginManager.GetActiveFormatsForDataSource(newsLoadedEventArgs.DataSourceKey))
                    {
                        Logger.WriteToLog(string.Format(Resources.FormatNewsProcessingErrorMsgTemplate, newsLoadedEventArgs.LoadedNews.Id, ofWrapper.PluginName), TraceEventType.Information);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.WriteToLog(ex, string.Format(Resources.PushNewsProcessingErrorMsgTemplate, newsLoadedEventArgs.DataSourceKey));
            }
        }

        /// <summary>
        /// A proxy type of 0 or an empty address means no proxy, whatever the default-proxy flag
        /// says. Only after that does the flag select the system default; otherwise an explicit
        /// proxy with login and password is built.
        /// </summary>
        private ProxyConfiguration GetProxySettings()
        {
            if (Configuration.ProxyType == 0 || string.IsNullOrEmpty(Configuration.ProxyAddress))
            {
                return ProxyConfiguration.NoProxy;
            }

            if (Configuration.IsUseDefaultProxySettings)
            {
                return ProxyConfiguration.DefaultProxySettings;
            }

            return new ProxyConfiguration(new WebProxy(Configuration.ProxyAddress, Configuration.ProxyPort)
            {
                Credentials = new NetworkCredential(Configuration.ProxyLogin, Configuration.ProxyPassword),
            });
        }

        /// <summary>
        /// The TLS flag from the configuration is mapped onto EnableSsl; the values are copied as
        /// stored, and nothing is checked here.
        /// </summary>
        private SmtpSettings GetSmtpSettings()
        {
            return new SmtpSettings
            {
                EnableSsl = Configuration.SmtpEnableTls,
                From = Configuration.SmtpFrom,
                Host = Configuration.SmtpHost,
                Login = Configuration.SmtpLogin,
                Password = Configuration.SmtpPassword,
                Port = Configuration.SmtpPort
            };
        }

        /// <summary>
        /// Runs PerformCleanup on every active format of every active source; a format active for
        /// two sources is cleaned twice.
        /// </summary>
        private void CleanupOutputFormats()
        {
            if (pluginManager == null)
            {
                return;
            }

            foreach (DataSourceWrapper dsWrapper in pluginManager.GetActiveDataSources())
            {
                foreach (OutputFormatWrapper ofWrapper in pluginManager.GetActiveFormatsForDataSource(dsWrapper.PluginKey))
                {
                    ofWrapper.PerformCleanup();
                }
            }
        }

        /// <summary>
        /// Pauses the update timer while the check runs, so a long update cannot overlap the next
        /// one, then re-arms it with a freshly computed span to the configured time of day.
        /// </summary>
        private void PerformUpdate()
        {
            updatesTimer.Change(Timeout.Infinite, Timeout.Infinite);
            Logger.WriteToLog(Resources.UpdateCheckStarted, TraceEventType.Information);
            UpdateServerPluginsInfo();

            // The plugin list is refreshed on every run, but the application itself is updated
            // only when UseAutomaticUpdate is set.
            if (Configuration.UseAutomaticUpdate)
            {
                UpdateApplication();
            }

            TimeSpan updateTimespan = DateTimeUtils.GetTimeSpanToTimeOfDay(DateTime.Now, Settings.Default.UpdateTime);
            updatesTimer.Change(updateTimespan, updateTimespan);
        }

        /// <summary>
        /// Any failure while building or sending the plugin configuration is logged, and the caller
        /// carries on.
        /// </summary>
        private void SendPluginsConfiguration()
        {
            try
            {
                SendConfiguration(new PluginConfigurationHelper(pluginManager).ToString());
            }
            catch (Exception ex)
            {
                Logger.WriteToLog(ex);
            }
        }

        /// <summary>
        /// An empty string sends nothing. The upload runs on a pool thread, and its exceptions are
        /// discarded, so callers never learn whether it succeeded.
        /// </summary>
        private void SendConfiguration(string configuration)
        {
            if (string.IsNullOrEmpty(configuration))
            {
                return;
            }

            try
            {
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        BriraraWebServiceClient.StoreConfig(configuration);
                    }
                    catch { }
                });
            }
            catch (NotSupportedException ex)
            {
                Logger.WriteToLog(ex);
            }
        }

        #endregion

        #region EventCallers

        /// <summary>
        /// Each raiser copies the delegate to a local before the null test, so an unsubscribe on
        /// another thread cannot null it between the test and the call.
        /// </summary>
        private void OnNewsLoaded(EventArgs e)
        {
            EventHandler tmpEvent = NewsLoaded;
            if (tmpEvent != null)
            {
                tmpEvent(null, e);
            }
        }

        private void OnStopped(EventArgs e)
        {
            EventHandler tmpEvent = Stopped;
            if (tmpEvent != null)
            {
                tmpEvent(null, e);
            }
        }

        private void OnLoginFailed(AggregatorExceptionEventArgs e)
        {
            EventHandler<AggregatorExceptionEventArgs> tmpEvent = LoginFailed;
            if (tmpEvent != null)
            {
                tmpEvent(null, e);
            }
        }

        private void OnHandledExceptionOccurs(AggregatorExceptionEventArgs e)
        {
            EventHandler<AggregatorExceptionEventArgs> tmpEvent = HandledExceptionOccurs;
            if (tmpEvent != null)
            {
                tmpEvent(null, e);
            }
        }

        /// <summary>
        /// Unlike the news, stop, login and exception events, which pass a null sender, this raiser
        /// and the two below pass the aggregator itself as sender.
        /// </summary>
        private void OnStatusChanged(EventArgs e)
        {
            EventHandler tmpEvent = StatusChanged;
            if (tmpEvent != null)
            {
                tmpEvent(this, e);
            }
        }

        private void OnBriraraWebServiceConfigurationChanged(EventArgs e)
        {
            EventHandler tmpEvent = BriraraWebServiceConfigurationChanged;
            if (tmpEvent != null)
            {
                tmpEvent(this, e);
            }
        }

        private void OnApplicationUpdateDowloaded(EventArgs e)
        {
            EventHandler tmpEvent = ApplicationUpdateDowloaded;
            if (tmpEvent != null)
            {
                tmpEvent(this, e);
            }
        }

        #endregion
    }
}
