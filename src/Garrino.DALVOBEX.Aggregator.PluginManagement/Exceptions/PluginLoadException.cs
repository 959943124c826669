using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Exceptions
{
    /// <summary>
    /// Exception, выбрасываемый при невозможности загрузки библиотеки
    /// </summary>
    [Serializable]
    public class PluginLoadException : BaseAggregatorException
    {
        private const Public.ErrorCode errorCode = Public.ErrorCode.PluginLoad;

        /// <summary>
        /// Required constructor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Serialization context</param>
        protected PluginLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the one written in GetObjectData; renaming either side makes
            // deserialization fail to find the value.
            PluginAssemblyName = info.GetString("PluginAssemblyName");
        }

        /// <summary>
        /// Конструктор исключения с текстом сообщения и именем библиотеки
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        /// <param name="pluginAssemblyName">Имя dll</param>
        /// <param name="moduleCode">Код модуля, из которого выбрасывается данное исключение</param>
        public PluginLoadException(string message, string pluginAssemblyName, Public.ModuleCode moduleCode = Public.ModuleCode.None)
            : base(string.Format("{0}: {1}", message, pluginAssemblyName), Public.ErrorCode.PluginLoad, moduleCode)
        {
            // The name is kept apart from the message, which already embeds it (for example
            // "Cannot load: Foo.dll"), so callers get the raw name without parsing.
            PluginAssemblyName = pluginAssemblyName;
        }

        /// <summary>
        /// Конструктор исключения из-за невозможности загрузить плагин
        /// </summary>
        /// <param name="originalException">Перехваченное исключение</param>
        /// <param name="assemblyName">Имя загружаемой библиотеки</param>
        /// <param name="moduleCode">Код модуля, из которого выбрасывается данное исключение</param>
        public PluginLoadException(Exception originalException, string assemblyName, Public.ModuleCode moduleCode = Public.ModuleCode.None)
            : base(string.Format("Ошибка загрузки плагина {0}", assemblyName), originalException, Public.ErrorCode.PluginLoad, moduleCode)
        {
            // The caught exception goes to the base constructor along with the message, and the
            // name is also stored for the serialization round trip.
            PluginAssemblyName = assemblyName;
        }

        /// <summary>
        /// Имя сборки, которую не удалось загрузить
        /// </summary>
        public string PluginAssemblyName { get; private set; }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference. </exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call runs first so the base state is serialized along with the name;
            // skipping it loses that state on deserialization.
            base.GetObjectData(info, context);
            // The same key is read by the protected serialization constructor.
            info.AddValue("PluginAssemblyName", PluginAssemblyName);
        }
    }
}
