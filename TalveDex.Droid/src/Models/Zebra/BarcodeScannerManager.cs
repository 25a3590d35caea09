/*
 * Wraps Zebra EMDK scanning and republishes each decoded item as a ScanReceived event. The
 * constructor only requests the EMDK manager. The scanner arrives later through OnOpened, which
 * gets the barcode manager, picks the default device and enables it. Once enabled, status
 * callbacks arm a new read each time the scanner returns to Idle, so reading continues without
 * callers invoking Read. OnClosed releases the scanner and then the EMDK manager, and Enable and
 * Disable do nothing while no scanner exists.
 */
using Symbol.XamarinEMDK;
using Symbol.XamarinEMDK.Barcode;
using Android.Content;
using System.Collections.Generic;
using Android.Hardware;

namespace TalveDex.Droid.Models.Zebra
{
    using Scanner = Symbol.XamarinEMDK.Barcode.Scanner;

    public class BarcodeScannerManager : Java.Lang.Object, EMDKManager.IEMDKListener, IBarcodeScannerManager
    {
        #region Fields

        /// <summary>
        /// Set only in OnOpened and cleared in OnClosed.
        /// </summary>
        private EMDKManager _emdkManager;
        private BarcodeManager _barcodeManager;

        #endregion

        #region Events

        public event System.EventHandler<ScanDataCollection.ScanData> ScanReceived;

        #endregion

        #region Properties

        public bool IsScannerEnabled { get; private set; }

        #endregion

        #region Constructor

        public BarcodeScannerManager(Context context)
        {
            // Throws InvalidOperationException when GetEMDKManager does not report Success;
            // otherwise setup continues in OnOpened.
            InitializeEmdk(context);
        }

        #endregion

        #region Methods

        private void InitializeEmdk(Context context)
        {
            EMDKResults results = EMDKManager.GetEMDKManager(context, this);
            if (results.StatusCode != EMDKResults.STATUS_CODE.Success)
                throw new System.InvalidOperationException("Unable to initialize EMDK Manager");
        }

        private void InitializeBarcodeManager()
        {
            // If there is no barcode manager or no supported device, _scanner keeps its previous
            // value and nothing new is enabled.
            _barcodeManager = (BarcodeManager)_emdkManager?.GetInstance(EMDKManager.FEATURE_TYPE.Barcode);
            if (_barcodeManager == null)
                return;
            if (_barcodeManager.SupportedDevicesInfo?.Count > 0)
            {
                _scanner = _barcodeManager.GetDevice(BarcodeManager.DeviceIdentifier.Default);
            }
            if (_scanner != null)
            {
                try
                {
                    // Failures from Enable are swallowed, which leaves IsScannerEnabled false.
                    Enable();
                }
                catch
                {
                }
            }
        }

        #endregion

        #region IEMDKListener implementation

        /// <summary>
        /// After this, Enable and Disable return early until OnOpened supplies a new manager.
        /// </summary>
        public void OnClosed()
        {
            if (_scanner != null)
            {
                _scanner.Disable();
                _scanner.Release();
                _scanner = null;
            }
            if (_emdkManager != null)
            {
                _emdkManager.Release();
                _emdkManager = null;
            }
        }

        public void OnOpened(EMDKManager manager)
        {
            _emdkManager = manager;
            InitializeBarcodeManager();
        }

        #endregion

        #region scanner

        private Scanner _scanner;
        /// <summary>
        /// Handlers are attached on every call, so pair each Enable with a Disable; otherwise each
        /// scan would raise ScanReceived more than once.
        /// </summary>
        public void Enable()
        {
            if (_scanner == null)
                return;
            _scanner.Data += OnScanReceived;
            _scanner.Status += OnStatusChanged;
            _scanner.Enable();
            // A hard trigger means the physical trigger starts the scan once a read is pending.
            _scanner.TriggerType = Scanner.TriggerTypes.Hard;
            IsScannerEnabled = true;
        }

        public void Disable()
        {
            if (_scanner == null)
                return;
            _scanner.Data -= OnScanReceived;
            _scanner.Status -= OnStatusChanged;
            _scanner.Disable();
            IsScannerEnabled = false;
        }

        /// <summary>
        /// Only successful collections are forwarded, with one ScanReceived per item and the
        /// original sender.
        /// </summary>
        private void OnScanReceived(object sender, Scanner.DataEventArgs e)
        {
            ScanDataCollection scanData = e.P0;
            if (scanData != null && scanData.Result == ScannerResults.Success)
            {
                IList<ScanDataCollection.ScanData> data = scanData.GetScanData();
                foreach (ScanDataCollection.ScanData d in data)
                    ScanReceived?.Invoke(sender, d);
            }
        }

        private void OnStatusChanged(object sender, Scanner.StatusEventArgs e)
        {
           

            string status = "";
            var state = e.P0.State;
            if (state == StatusData.ScannerStates.Idle)
            {
                status = "Scanner is idle and ready to submit read.";
                try
                {
                    // A read is issued only when the scanner is enabled and none is pending, so
                    // each return to Idle arms at most one read. A ScannerException is caught here
                    // and does not propagate.
                    if (_scanner.IsEnabled && !_scanner.IsReadPending)
                    {
                        _scanner.Read();
                    }
                }
                catch (ScannerException ex)
                {
                    status = ex.Message;
                }
            }
            if (state == StatusData.ScannerStates.Waiting)
            {
                status = "Waiting for Trigger Press to scan";
            }
            if (state == StatusData.ScannerStates.Scanning)
            {
                status = "Scanning in progress...";
            }
            if (state == StatusData.ScannerStates.Disabled)
            {
                status = "Scanner disabled";
            }
            if (state == StatusData.ScannerStates.Error)
            {
                status = "Error occurred during scanning";
            }
            
        }
        #endregion
    }
}
