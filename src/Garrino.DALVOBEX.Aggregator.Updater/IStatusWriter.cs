/*
 * Receives each progress or error line, one line per call.
 */
namespace Garrino.DALVOBEX.Aggregator.Updater
{
    public interface IStatusWriter
    {
        void WriteStatusLine(string message);
    }
}
