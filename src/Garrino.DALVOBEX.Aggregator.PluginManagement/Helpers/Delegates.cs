/*
 * Declares a parameterless delegate type whose invocation yields a NewsProductInfo.
 */
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Helpers
{
    public delegate NewsProductInfo ResultObtainer();
}
