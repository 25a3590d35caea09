/*
 * Scanner-manager contract: consumers subscribe to ScanReceived for each decoded item, switch
 * delivery with Enable and Disable, and check IsScannerEnabled.
 */
using System;
using Symbol.XamarinEMDK.Barcode;

namespace TalveDex.Droid.Models.Zebra
{
    public interface IBarcodeScannerManager
    {
        #region Events

        event EventHandler<ScanDataCollection.ScanData> ScanReceived;

        #endregion

        #region Properties

        bool IsScannerEnabled { get; }

        #endregion

        #region Methods
        
        void Enable();
        void Disable();

        #endregion
    }
}
