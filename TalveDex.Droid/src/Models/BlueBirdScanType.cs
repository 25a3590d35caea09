/*
 * Turns a BlueBird broadcast into a universal symbology code and the decoded text. The symbology
 * comes from an int extra and the barcode from a byte array extra.
 */
using System;
using System.Text;
using Android.Content;
using TalveDex;
using TalveDex.Droid.Models;

namespace TalveDex.Droid.Models
{
    public class BlueBirdScanType : IScanTypeFromDevice
    {

        public int GetScanTypeInt(Intent intent)
        {
            // Any action other than decoding data yields 0. A null action still goes on to the
            // symbology lookup, which passes -1 when the extra is absent.
            if (intent.Action != null && !intent.Action.Equals(ScanResultReceiver.Bbapi.ActionBarcodeCallbackDecodingData))
                return 0;
            int symbology = intent.GetIntExtra(ScanResultReceiver.Bbapi.ExtraIntData2, -1);
            return BarcodeSymbologyPridarex.GetUniwersalSymbolBarcode(DeviceName.BlueBird, symbology);
        }

        public string GetValue(Intent intent)
        {
            byte[] barcode = intent.GetByteArrayExtra(ScanResultReceiver.Bbapi.ExtraBarcodeDecodingData);
            string value = "";
            if (barcode == null)
            {
                return value;
            }

            value = Encoding.Default.GetString(barcode);
            // The replacement character marks bytes the default encoding could not map, so
            // Shift-JIS is tried instead; if that encoding is unavailable, the default-decoded
            // text is kept.
            if (value.Contains("�"))
            {
                try
                {
                    value = Encoding.GetEncoding("Shift-JIS").GetString(barcode);
                }
                catch { }
            }
            return value;
        }
    }
}
