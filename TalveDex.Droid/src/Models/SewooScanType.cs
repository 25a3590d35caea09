/*
 * Sewoo adapter: reads the symbology from the "type" int extra and the text from the "value"
 * string extra, and maps the symbology through the universal table.
 */
using Android.Content;
using TalveDex.Droid.Models;
using TalveDex.Models;

namespace TalveDex.Droid.Models
{
    public class SewooScanType : IScanTypeFromDevice
    {
        public int GetScanTypeInt(Intent intent)
        {
            // A missing "type" extra is passed on as 0.
            int symbology = intent.GetIntExtra("type", 0);
            return BarcodeSymbologyPridarex.GetUniwersalSymbolBarcode(DeviceName.Sewoo, symbology);
        }

        public string GetValue(Intent intent)
        {
            return intent.GetStringExtra("value");
        }
    }
}
