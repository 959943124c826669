/*
 * Chooses how the parent is restarted: as a process or as a Windows service.
 */
namespace Garrino.DALVOBEX.Aggregator.Updater
{
    public enum ApplicationType
    {
        DesktopApplication,
        WindowsService
    }
}
