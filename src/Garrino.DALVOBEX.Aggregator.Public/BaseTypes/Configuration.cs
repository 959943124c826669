using System;
using System.Collections.Generic;

namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    /// <summary>
    /// Базовый класс сохраняемых настроек; его свойства сохраняет менеджер конфигурации.
    /// </summary>
    public abstract class Configuration : ImmortalMarshalByRefObject, ICloneable
    {
        /// <summary>
        /// Ключ, под которым настройки хранятся в менеджере конфигурации.
        /// </summary>
        public abstract Guid ConfigurationKey { get; }

        /// <summary>
        /// Идентификаторы новостей, которые не удалось обработать.
        /// </summary>
        public virtual List<string> FailedNewsIds { get; set; }

        /// <summary>
        /// Метка последнего обновления списка новостей.
        /// </summary>
        public string UpdateMark { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
