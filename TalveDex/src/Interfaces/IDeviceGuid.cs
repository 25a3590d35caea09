/*
 * A platform service, registered with DependencyService, that returns the device's GUID string.
 */
namespace TalveDex.Interfaces
{
    public interface IDeviceGuid
    {
        string GetGuid();
    }
}
