using TalveDex.Models;

namespace TalveDex.Interfaces
{
    /// <summary>
    /// Marks a page that takes scanner results through its ServeScanResult.
    /// </summary>
    public interface IScannerPage
    {
        void ServeScanResult(ScanType scanType, string scanedValue);
    }
}
