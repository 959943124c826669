/*
 * Holds one shared constant: the parameter name for a selection id.
 */
namespace Garrino.DALVOBEX.Aggregator.Public
{
    public class Constants
    {
        public const string SELECTION_ID_PARAM_NAME = "SelectionId";
    }
}
