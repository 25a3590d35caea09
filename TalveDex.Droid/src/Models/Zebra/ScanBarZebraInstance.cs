/*
 * Process-wide holder for a shared IBarcodeScannerManager. Instance creates the holder lazily, and
 * ScannerManager stays null until some code assigns it.
 */
namespace TalveDex.Droid.Models.Zebra
{
    public class ScanBarZebraInstance
    {
        #region singleton

        private static ScanBarZebraInstance _instance;
        private static readonly object Padlock = new object();

        public IBarcodeScannerManager ScannerManager { get; set; }

        public static ScanBarZebraInstance Instance()
        {
            // The lock ensures that concurrent first calls create only one holder; later reads and
            // writes of ScannerManager are not locked.
            lock (Padlock)
            {
                if (_instance == null)
                {
                    _instance = new ScanBarZebraInstance();
                }
            }

            return _instance;
        }

        #endregion
    }
}
