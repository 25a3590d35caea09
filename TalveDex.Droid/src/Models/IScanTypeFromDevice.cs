/*
 * Contract each device adapter implements to pull the scan type and barcode text out of an intent.
 */
using Android.Content;

namespace TalveDex.Droid.Models
{
    public interface IScanTypeFromDevice
    {
        int GetScanTypeInt(Intent intent);
        string GetValue(Intent intent);
    }
}
