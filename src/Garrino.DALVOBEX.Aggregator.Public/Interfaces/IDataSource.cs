/*
 * A plugin that supplies news. It lists product ids after an update mark, returns one product by
 * id, raises NewsLoaded, and keeps parameters grouped by child plugin id.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Public.Interfaces
{
    /// <summary>
    /// Источник данных.
    /// </summary>
    public interface IDataSource : IPlugin
    {
        event EventHandler<NewsLoadedEventArgs> NewsLoaded;

        string[] GetProductsIdsList(ref string updateMark);

        NewsProductInfo GetProductById(string productId);

        void RegisterProductParameter(string name, string value, Guid childPluginId);

        void ClearParameters(Guid childPluginId);
    }
}
