namespace TalveDex.Models
{
    /// <summary>
    /// The symbology of a scanned code; the values are those BarcodeSymbologyPridarex maps the
    /// devices' symbologies to, with 0 for one it does not know.
    /// </summary>
    public enum ScanType
    {
        Unknown = 0,
        Ean128 = 1,
        Ean13 = 2,
        QrCode = 3,
        Code128 = 4,
        Code39 = 5,
        All = 6
    }
}
