/*
 * Supplies a device identifier by reading Android's secure-settings ANDROID_ID through the
 * application context's content resolver.
 */
using Android.App;
using Android.Provider;
using TalveDex.Interfaces;

namespace TalveDex.Droid.Models
{
    public class DeviceGuid : IDeviceGuid
    {
        public string GetGuid()
        {
            return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
