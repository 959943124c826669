/*
 * Codes for the module where an error arose. BaseAggregatorException serializes them as int, so
 * existing numbers must stay fixed for stored exceptions to decode correctly.
 */
namespace Garrino.DALVOBEX.Aggregator.Public
{
    /// <summary>
    /// Модуль, в котором возникла ошибка.
    /// </summary>
    public enum ModuleCode
    {
        None = 0,
        Common = 1,
        AggregatorModuleCode = 2,
        ConfigurationManager = 3,
        PluginManagement = 4,
        OutputFormat = 5,
        Security = 6,
        NewsOutputBase = 7,
        NewsOutputModule = 8,
        AggregatorServiceOutputExceptions = 9,
        XMLFilePlugin = 10,
        WebServicePeriodicalEmailOutput = 11
    }
}
