namespace TalveDex.Droid.Models.Zebra
{
    public class ScanBarZebraInstance
    {
        #region singleton

        private static ScanBarZebraInstance _mOInstance;
        private static readonly object Padlock = new object();

        public IBarcodeScannerManager ScannerManager { get; set; }

        public static ScanBarZebraInstance Instance()
        {
            lock (Padlock)
            {
                if (_mOInstance == null)
                {
                    _mOInstance = new ScanBarZebraInstance();
                }
            }

            return _mOInstance;
        }

        #endregion
    }
}
