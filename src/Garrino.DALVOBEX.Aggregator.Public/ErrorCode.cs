/*
 * Numeric error codes grouped by hundreds: general errors in the 100s, configuration at 300,
 * plugins in the 400s, web service access in the 500s and updates in the 600s.
 */
namespace Garrino.DALVOBEX.Aggregator.Public
{
    /// <summary>
    /// Код ошибки.
    /// </summary>
    public enum ErrorCode
    {
        SomeExceptionOccurred = 100,
        LogConfigurationManagerNotInitialized = 101,
        CannotSave = 102,
        CleanupOutputError = 103,
        NewsOutputException = 104,
        _300_ConfigurationNotFound = 300,
        PluginLoad = 400,
        PluginUnloadError = 401,
        PluginNotLoaded = 402,
        PluginInstallFailed = 403,
        WebServiceAccessDeniedException = 501,
        WebServiceSessionInvalidException = 502,
        AggregatorApplicationUpdateDownloadingError = 600,
        AggregatorPluginUpdateServerCheckError = 601,
        UpdatesLoadingFailed = 602,
        UpdatesInstallationFailed = 603
    }
}
