/*
 * Contract for a news web service client. It holds the current URL and credentials, and
 * UpdateSettings replaces them, with SettingsChanged announcing changes. News, selections and
 * periodic issues are fetched by id.
 */
using System;
using System.Collections.Generic;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Public.Interfaces
{
    /// <summary>
    /// Клиент веб-сервиса новостей.
    /// </summary>
    public interface IBriraraWebServiceClient
    {
        string CurrentUserName { get; }

        string CurrentUserPassword { get; }

        string CurrentWebServiceUrl { get; }

        event EventHandler<SettingsChangedEventArgs> SettingsChanged;

        void UpdateSettings(string webServiceUrl, string userName, string password);

        /// <summary>
        /// updateMark is passed by ref so that the call can hand back a new mark for the caller's
        /// next request.
        /// </summary>
        List<string> GetNewsList(ref string updateMark, string[] userSelectionsIds);

        NewsProductInfo GetEntireNews(string newsId);

        NewsFeed[] GetAllSelections();

        List<string> PeriodicGetIssueList(ref string updateMark);

        string PeriodicGetIssue(string issueId, string format = null, List<string> subformats = null);

        bool StoreConfig(string buffer);
    }
}
