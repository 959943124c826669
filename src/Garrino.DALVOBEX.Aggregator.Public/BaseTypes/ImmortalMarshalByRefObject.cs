using System;

namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    /// <summary>
    /// Объект, передаваемый между доменами приложения по ссылке; его аренда не истекает.
    /// </summary>
    public abstract class ImmortalMarshalByRefObject : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
