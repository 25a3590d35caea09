/*
 * Fallback adapter for unmatched devices: it always reports scan type 0 and takes the barcode text
 * from the "value" string extra.
 */
using Android.Content;

namespace TalveDex.Droid.Models
{
    public class AnotherScanType : IScanTypeFromDevice
    {
        public int GetScanTypeInt(Intent intent)
        {
            return 0;
        }
        public string GetValue(Intent intent)
        {
            return intent.GetStringExtra("value");
        }
    }
}
