// Stand-in for the Zebra EMDK binding (Symbol.XamarinEMDK), which only a Zebra device has: the
// manager opens at once, its barcode manager offers one scanner, and Scanner.Deliver plays a
// trigger press (the Android host stand-in calls it for a typed "scan" line on a Zebra).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Symbol.XamarinEMDK
{
    public class EMDKResults
    {
        public enum STATUS_CODE { Success, Failure }

        public STATUS_CODE StatusCode { get; set; }
    }

    public class EMDKManager : Java.Lang.Object
    {
        public enum FEATURE_TYPE { Barcode }

        public interface IEMDKListener
        {
            void OnOpened(EMDKManager manager);
            void OnClosed();
        }

        public static EMDKResults GetEMDKManager(Context context, IEMDKListener listener)
        {
            // OnOpened runs here before GetEMDKManager returns and the result is always Success.
            // On a device the EMDK returns first and calls OnOpened later, once its service has
            // connected.
            listener.OnOpened(new EMDKManager());
            return new EMDKResults { StatusCode = EMDKResults.STATUS_CODE.Success };
        }

        public object GetInstance(FEATURE_TYPE feature) => new Barcode.BarcodeManager();

        public void Release() { }
    }
}

namespace Symbol.XamarinEMDK.Barcode
{
    public class ScannerException : Exception
    {
        public ScannerException(string message) : base(message) { }
    }

    /// <summary>A label type, named and numbered as the EMDK's enumeration.</summary>
    public class LabelType : Java.Lang.Object
    {
        public static readonly LabelType Code128 = new LabelType("CODE128", 7);
        public static readonly LabelType Code39 = new LabelType("CODE39", 9);
        public static readonly LabelType Ean128 = new LabelType("EAN128", 18);
        public static readonly LabelType Ean13 = new LabelType("EAN13", 19);
        public static readonly LabelType Qrcode = new LabelType("QRCODE", 36);

        private readonly string _name;
        private readonly int _ordinal;

        private LabelType(string name, int ordinal) { _name = name; _ordinal = ordinal; }

        public string Name() => _name;
        public int Ordinal() => _ordinal;
    }

    public enum ScannerResults { Success, Failure }

    public class ScanDataCollection : Java.Lang.Object
    {
        public class ScanData : Java.Lang.Object
        {
            public LabelType LabelType { get; set; }
            public string Data { get; set; }
        }

        public ScannerResults Result { get; set; }
        public List<ScanData> Items { get; } = new List<ScanData>();

        public IList<ScanData> GetScanData() => Items;
    }

    public class StatusData : Java.Lang.Object
    {
        public enum ScannerStates { Idle, Waiting, Scanning, Disabled, Error }

        public ScannerStates State { get; set; }
    }

    public class BarcodeManager : Java.Lang.Object
    {
        public enum DeviceIdentifier { Default }

        public IList<string> SupportedDevicesInfo { get; } = new List<string> { "Scanner" };

        public Scanner GetDevice(DeviceIdentifier identifier) => new Scanner();
    }

    public class Scanner : Java.Lang.Object
    {
        public enum TriggerTypes { Hard, Soft }

        public class DataEventArgs : EventArgs
        {
            public ScanDataCollection P0 { get; set; }
        }

        public class StatusEventArgs : EventArgs
        {
            public StatusData P0 { get; set; }
        }

        private static readonly List<Scanner> Enabled = new List<Scanner>();

        public event EventHandler<DataEventArgs> Data;
        public event EventHandler<StatusEventArgs> Status;

        public TriggerTypes TriggerType { get; set; }
        public bool IsEnabled { get; private set; }
        public bool IsReadPending { get; private set; }

        public void Enable()
        {
            IsEnabled = true;
            lock (Enabled) Enabled.Add(this);
            Status?.Invoke(this, new StatusEventArgs { P0 = new StatusData { State = StatusData.ScannerStates.Idle } });
        }

        public void Disable()
        {
            IsEnabled = false;
            lock (Enabled) Enabled.Remove(this);
        }

        public void Release() => Disable();

        public void Read()
        {
            if (!IsEnabled) throw new ScannerException("Scanner is not enabled");
            IsReadPending = true;
        }

        /// <summary>A trigger press reading the code: each enabled scanner with a pending read reports it.</summary>
        public static void Deliver(string code, LabelType labelType)
        {
            List<Scanner> scanners;
            lock (Enabled) scanners = new List<Scanner>(Enabled);
            foreach (var scanner in scanners)
            {
                if (!scanner.IsReadPending) continue;
                scanner.IsReadPending = false;
                var collection = new ScanDataCollection { Result = ScannerResults.Success };
                collection.Items.Add(new ScanDataCollection.ScanData { LabelType = labelType, Data = code });
                scanner.Data?.Invoke(scanner, new DataEventArgs { P0 = collection });
                scanner.Status?.Invoke(scanner, new StatusEventArgs { P0 = new StatusData { State = StatusData.ScannerStates.Idle } });
            }
        }
    }
}
