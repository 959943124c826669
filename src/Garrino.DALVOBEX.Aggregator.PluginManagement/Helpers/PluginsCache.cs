using System;
using System.Collections.Generic;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Containers;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Helpers
{
    /// <summary>
    /// Cache of available plugins.
    /// </summary>
    internal class PluginsCache
    {
        #region PropertiesAndFields

        /// <summary>
        /// List of available plugins.
        /// </summary>
        private List<PluginInfo> availablePlugins;

        /// <summary>
        /// Cache locker.
        /// </summary>
        private Object locker = new Object();

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginManagement.Helpers.PluginsCache"/> class.
        /// </summary>
        public PluginsCache()
        {
            availablePlugins = new List<PluginInfo>();
        }

        #region Public members

        /// <summary>
        /// Add a new plugin info in cache.
        /// </summary>
        /// <param name="assemblyFileName">Assembly file name to check.</param>
        /// <param name="pluginKey">Unique ID of plugin.</param>
        /// <param name="parentPluginKey">Unique Id of parent plugin.</param>
        /// <param name="pluginType">Type of plugin.</param>
        /// <param name="isActive">Flag indicating if plugin is active (loaded).</param>
        /// <exception cref="System.ArgumentNullException">
        /// Parameter <paramref name="assemblyFileName"/> is <c>null</c>.
        /// </exception>
        public void AddPluginInfo(String assemblyFileName, Guid pluginKey, Guid parentPluginKey, PluginTypes pluginType, Boolean isActive)
        {
            // An empty name is rejected the same way as null, so callers get ArgumentNullException
            // for both.
            if (String.IsNullOrEmpty(assemblyFileName))
            {
                throw new ArgumentNullException("assemblyFileName");
            }

            // Files without a .dll or .exe ending, in any letter case, are ignored silently rather
            // than treated as an error.
            if (!(assemblyFileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || assemblyFileName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            lock (locker)
            {
                // A key already in the cache is never added twice; a repeated add only refreshes
                // its active flag and keeps the original file name, parent and type.
                if (GetPluginInfoByKey(pluginKey) != null)
                {
                    UpdatePluginStatus(pluginKey, isActive);
                    return;
                }

                // The parent key is passed as a non-null value, so an absent parent is stored as
                // Guid.Empty and GetChildPlugins(Guid.Empty) returns every plugin without a
                // parent.
                PluginInfo newPluginInfo =
                    new PluginInfo(assemblyFileName, pluginKey, parentPluginKey, pluginType, isActive);

                availablePlugins.Add(newPluginInfo);
            }
        }

        /// <summary>
        /// Update a plugin status.
        /// </summary>
        /// <param name="pluginKey">Unique Id of plugin.</param>
        /// <param name="isActive">Flag indicating if plugin is active (loaded).</param>
        public void UpdatePluginStatus(Guid pluginKey, Boolean isActive)
        {
            // The lookup takes the lock by itself; the lock is taken again for the flag write.
            PluginInfo pluginInfo = GetPluginInfoByKey(pluginKey);

            if (pluginInfo != null)
            {
                lock (locker)
                {
                    pluginInfo.IsActive = isActive;
                }
            }
        }

        /// <summary>
        /// Get a plugin info by unique plugin Id.
        /// </summary>
        /// <param name="pluginKey">Plugin unique Id.</param>
        /// <returns>Instance of <see cref="PluginManagement.Helpers.PluginsCache.PluginInfo"/> instance.</returns>
        public PluginInfo GetPluginInfoByKey(Guid pluginKey)
        {
            // Returns null when no plugin has the key; callers use that null to decide between
            // adding and updating.
            lock (locker)
            {
                return availablePlugins.Find(pluginInfo => pluginInfo.PluginKey == pluginKey);
            }
        }

        /// <summary>
        /// Get list of child plugin for plugin.
        /// </summary>
        /// <param name="parentKey">Plugin unique ID.</param>
        /// <returns>Array of child plugins.</returns>
        public PluginInfo[] GetChildPlugins(Guid parentKey)
        {
            // Always returns an array, empty when no plugin has this parent.
            lock (locker)
            {
                return availablePlugins.FindAll(pluginInfo => pluginInfo.ParentPluginKey == parentKey).ToArray();
            }
        }

        /// <summary>
        /// Get list of plugins by plugin type.
        /// </summary>
        /// <param name="pluginType">Plugin type.</param>
        /// <returns>Array of plugins of the given type.</returns>
        public PluginInfo[] GetPluginsByType(PluginTypes pluginType)
        {
            lock (locker)
            {
                return availablePlugins.FindAll(pluginInfo => pluginInfo.PluginType == pluginType).ToArray();
            }
        }

        #endregion

        #endregion

        #region Nested Type: PluginInfo

        /// <summary>
        /// One record per plugin key; the record object is shared with callers, so changes made
        /// through it are seen by the cache.
        /// </summary>
        internal class PluginInfo
        {
            #region Constructor

            public PluginInfo(String assemblyFileName, Guid pluginKey, Guid? parentPluginKey, PluginTypes pluginType, Boolean isActive)
            {
                AssemblyFileName = assemblyFileName;
                PluginKey = pluginKey;
                PluginType = pluginType;
                IsActive = isActive;
                // A missing parent is normalized to Guid.Empty so parent lookups compare plain
                // Guids.
                ParentPluginKey = parentPluginKey.HasValue ? parentPluginKey.Value : Guid.Empty;
            }

            #endregion

            #region Properties

            public String AssemblyFileName { get; set; }

            public Guid PluginKey { get; set; }

            public Guid ParentPluginKey { get; set; }

            public PluginTypes PluginType { get; set; }

            public Boolean IsActive { get; set; }

            #endregion
        }

        #endregion
    }
}
