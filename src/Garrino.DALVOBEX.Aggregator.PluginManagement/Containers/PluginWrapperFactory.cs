using System;
using System.IO;
using System.Reflection;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Exceptions;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Properties;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Containers
{
    /// <summary>
    /// Derives from ImmortalMarshalByRefObject so it can be called across application domain
    /// boundaries.
    /// </summary>
    internal class PluginWrapperFactory : ImmortalMarshalByRefObject
    {
        /// <summary>
        /// Get wrapper object for plugin assembly.
        /// </summary>
        /// <param name="assemblyPath">Path to plugin assembly.</param>
        /// <returns><see cref="PluginWrapper"/> instance.</returns>
        public PluginWrapper GetWrapper(String assemblyPath)
        {
            var assembly = Assembly.LoadFrom(assemblyPath);
            if (assembly == null)
            {
                throw new PluginLoadException(Resources.FailedToLoadAssembly, assemblyPath, ModuleCode.PluginManagement);
            }

            // Only public types are considered; the first class that yields a wrapper wins and the
            // rest of the assembly is not inspected.
            foreach (var type in assembly.GetExportedTypes())
            {
                // Just double check plugin type. If it's crash, go to next plugin.
                if (type.IsClass && typeof(IPlugin).IsAssignableFrom(type))
                {
                    PluginWrapper wrapper = null;
                    try
                    {
                        // Creating the instance runs the plugin's default constructor, so a
                        // failing constructor or a type without one is skipped by the empty catch
                        // and the search moves on.
                        wrapper = this.CreateWrapper(type, assembly.CreateInstance(type.FullName));
                        if (wrapper != null)
                        {
                            return wrapper;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Reached when no exported type produced a wrapper, including when every candidate
            // threw.
            throw new PluginLoadException(Resources.NoPluginsInAssembly, assemblyPath, ModuleCode.PluginManagement);
        }

        /// <summary>
        /// Create wrapper for plugin.
        /// </summary>
        /// <param name="type">Plugin type to work with.</param>
        /// <param name="instanceOfType">Instance of plugin type.</param>
        /// <returns>Prepared instance of plugin wrapper.</returns>
        private PluginWrapper CreateWrapper(Type type, Object instanceOfType)
        {
            PluginWrapper wrapper = null;
            // A type implementing both interfaces ends up as an output format wrapper, because the
            // second check overwrites the first.
            if (typeof(IDataSource).IsAssignableFrom(type))
            {
                wrapper = new DataSourceWrapper(instanceOfType as IDataSource);
            }

            if (typeof(IOutputFormat).IsAssignableFrom(type))
            {
                wrapper = new OutputFormatWrapper(instanceOfType as IOutputFormat);
            }

            // Null means the type is a plugin of neither known kind, which makes the caller try
            // the next type.
            return wrapper;
        }
    }
}
