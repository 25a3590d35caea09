/*
 * Configures and drives a hardware barcode scanner by sending Android broadcast intents from a
 * Context. Each public method builds one intent whose action names the setting; where a value is
 * needed, it goes in an extra keyed by that same action string. No reply is read back. The
 * constructor sends a sequence that enables the scanner, switches it to keyboard output, and sets
 * beep, vibration, timing, light, prefix, suffix and terminator options. Only Open and Close vary
 * by device, with BlueBird using its own actions. With a null Context, every method silently does
 * nothing.
 */
using Android.Content;
using DevExpress.XamarinForms.CollectionView.Internal;

namespace TalveDex.Droid.Models
{
    public class Scanner
    {
        /// <summary>
        /// These strings are public static and not readonly, so assigning one changes the action
        /// that every later intent of that kind uses, across all Scanner instances.
        /// </summary>
        public static string KeyBarcodeEnablescannerAction = "android.intent.action.BARCODESCAN"; // enable scanner source signal
        public static string KeyBarcodeStartscanAction = "android.intent.action.BARCODESTARTSCAN"; // start decode
        public static string KeyBarcodeStopscanAction = "android.intent.action.BARCODESTOPSCAN"; // stop decode
        public static string KeyBeepAction = "android.intent.action.BEEP"; // Turn on/off the scanning sound switch
        public static string KeyCharsetAction = "android.intent.actionCHARSET"; // Output code specification
        public static string KeyContinucescanAction = "android.intent.action.BARCODECONTINUCESCAN"; // Turn on/off continuous scanning
        public static string KeyDelelctedAction = "android.intent.action.DELELCTED"; // emit letter
        public static string KeyFailurebeepAction = "android.intent.action.FAILUREBEEP"; // Turn off/off the scanner failure tone switch
        public static string KeyFailurebroadcastAction = "android.intent.action.FAILUREBROADCAST"; // Set the scanning failure broadcast switch
        public static string KeyFiltercharacterAction = "android.intent.action.FILTERCHARACTER"; // Character filtering
        public static string KeyIntervaltimeAction = "android.intent.action.INTERVALTIME"; // Interval between two scans
        public static string KeyLightAction = "android.intent.action.LIGHT"; // On/off scanning light
        public static string KeyLockScanAction = "android.intent.action.BARCODELOCKSCANKEY"; // Lock scan button
        public static string KeyOutputAction = "android.intent.action.BARCODEOUTPUT"; // Set the settings of the scanner output
        public static string KeyPowerAction = "android.intent.action.POWER"; // scanning module Firmware version query
        public static string KeyPrefixAction = "android.intent.action.PREFIX"; // add prefix
        public static string KeyResetAction = "android.intent.action.RESET"; // Reply ok
        public static string KeySetmaxmultireadcountAction = "android.intent.action.MAXMULTIREADCOUNT"; // multi-read maximum setting
        public static string KeyShowiconAction = "android.intent.action.SHOWAPPICON"; // Whether to show the app icon
        public static string KeyShowiscanui = "com.android.auto.iscan.show_setting_ui"; // Whether to show the iscan interface
        public static string KeyShownoticeiconAction = "android.intent.action.SHOWNOTICEICON"; // Whether the app shows the icon in the status bar
        public static string KeySuffixAction = "android.intent.action.SUFFIX"; // add suffix
        public static string KeyTerminatorAction = "android.intent.TERMINATOR"; // Scan a key output carriage return character
        public static string KeyTimeoutAction = "android.intent.action.TIMEOUT"; // Setting Timeout
        public static string KeyTrimleftAction = "android.intent.action.TRIMLEFT"; // clear the characters on the left
        public static string KeyTrimrightAction = "android.intent.action.TRIMRIGHT"; // clear the characters on the right
        public static string KeyUnlockScanAction = "android.intent.action.BARCODEUNLOCKSCANKEY"; // unlock scan button
        public static string KeyVibrateAction = "android.intent.action.VIBRATE"; // Set the switch to scan the vibration
        public static string ScankeyConfigAction = "android.intent.action.scankeyConfig"; // emit

        /// <summary>
        /// May be null; every method checks it first and returns without sending anything.
        /// </summary>
        private readonly Context _context;

        private const string SetCfgWakeupAnykey = "com.android.set.cfg.wakeup.anykey";
        private const string SetInstallPackage = "com.android.set.install.package";
        private const string SetInstallPackageExtraApkPath = "com.android.set.install.packege.extra.apk.path";
        private const string SetInstallPackageExtraTipsFormat = "com.android.set.install.packege.extra.tips.format";
        private const string SetInstallPackageWithSilence = "com.android.set.install.packege.with.silence";
        private const string SetKeyboardChange = "com.android.disable.keyboard.change";
        private const string SetScreenLock = "com.android.set.screen_lock";
        private const string SetSimulationKeyboard = "com.android.simulation.keyboard";
        private const string SetSimulationKeyboardString = "com.android.simulation.keyboard.string";
        private const string SetStatusbarExpand = "com.android.set.statusbar_expand";
        private const string SetSystemTime = "com.android.set.system.time";
        private const string SetUninstallPackage = "com.android.set.uninstall.package";
        private const string SetUsbDebug = "com.android.set.usb_debug";

        /// <summary>
        /// Fixed at construction; it decides which action Open and Close send.
        /// </summary>
        private DeviceName DeviceName { get; }

        /// <summary>
        /// Creating a Scanner immediately broadcasts the whole setup below, so constructing one
        /// reconfigures the device.
        /// </summary>
        public Scanner(Context context, DeviceName deviceName)
        {
            _context = context;
            DeviceName = deviceName;

            // SendBroadcast is asynchronous, so none of these calls waits for the device to apply
            // a setting before the next is sent.
            Open();
            SetOutputMode(2); // 0 BROADCAST, 2 KEYBOARD
            LockScanKey();
            EnablePlayBeep(false);
            EnableFailurePlayBeep(false);
            EnablePlayVibrate(false);
            TimeOutSet(5); // set in seconds
            IntervalSet(0); // set in miliseconds
            LightSet(true);
            // Empty prefix and suffix are sent explicitly as empty strings, replacing whatever the
            // device had configured.
            AddPrefix("");
            AddSuffix("");
            // Terminator option 0 from the table above EnableAddKeyValue, so keyboard output gets
            // no trailing newline, return or Tab.
            EnableAddKeyValue(0);
        }

        public void AddPrefix(string text) // 2 MODE ONLY
        {
            if (_context == null) return;
            var intent = new Intent(KeyPrefixAction).PutExtra(KeyPrefixAction, text);
            _context.SendBroadcast(intent);
        }

        public void AddSuffix(string text) // 2 MODE ONLY
        {
            if (_context == null) return;
            var intent = new Intent(KeySuffixAction).PutExtra(KeySuffixAction, text);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// The counterpart of Open. The generic path sends the enable action with a false extra,
        /// while BlueBird gets its own close action, also with false.
        /// </summary>
        public void Close()
        {
            if (_context == null) return;
            var key = KeyBarcodeEnablescannerAction;
            // A literal BlueBird action, whereas Open takes its BlueBird action from
            // ScanResultReceiver.Bbapi.
            if (DeviceName == DeviceName.BlueBird) key = "kr.co.bluebird.android.bbapi.action.BARCODE_CLOSE";
            var intent = new Intent(key).PutExtra(key, false);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Sends a bool extra. The constructor does not call this, so the device keeps its current
        /// setting until it runs.
        /// </summary>
        public void ContinueScan(bool enable)
        {
            if (_context == null) return;
            var intent = new Intent(KeyContinucescanAction).PutExtra(KeyContinucescanAction, enable);
            _context.SendBroadcast(intent);
        }

        // current; 0- clearCR,1-Add"\n", 2-Add "\r", 3-Add "Tab"
        public void EnableAddKeyValue(int value)
        {
            // The int is sent unchecked, so values outside the 0 to 3 table reach the device as
            // given.
            if (_context == null) return;
            var intent = new Intent(KeyTerminatorAction).PutExtra(KeyTerminatorAction, value);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Bool extra; the constructor passes false.
        /// </summary>
        public void EnableFailurePlayBeep(bool enable)
        {
            if (_context == null) return;
            var intent = new Intent(KeyFailurebeepAction).PutExtra(KeyFailurebeepAction, enable);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Bool extra; the constructor passes false.
        /// </summary>
        public void EnablePlayBeep(bool enable)
        {
            if (_context == null) return;
            var intent = new Intent(KeyBeepAction).PutExtra(KeyBeepAction, enable);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Bool extra; the constructor passes false.
        /// </summary>
        public void EnablePlayVibrate(bool enable)
        {
            if (_context == null) return;
            var intent = new Intent(KeyVibrateAction).PutExtra(KeyVibrateAction, enable);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// String extra; the constructor sets no filter.
        /// </summary>
        public void FilterCharacter(string text) // helthcare used
        {
            if (_context == null) return;
            var intent = new Intent(KeyFiltercharacterAction).PutExtra(KeyFiltercharacterAction, text);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// num goes as an int extra; the constructor never sets it.
        /// </summary>
        public void InterceptTrimleft(int num) // left 0
        {
            if (_context == null) return;
            var intent = new Intent(KeyTrimleftAction).PutExtra(KeyTrimleftAction, num);
            _context.SendBroadcast(intent);
        }

        public void InterceptTrimright(int num) // right 0
        {
            if (_context == null) return;
            var intent = new Intent(KeyTrimrightAction).PutExtra(KeyTrimrightAction, num);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Int extra; the constructor sends 0.
        /// </summary>
        public void IntervalSet(int value)
        {
            if (_context == null) return;
            var intent = new Intent(KeyIntervaltimeAction).PutExtra(KeyIntervaltimeAction,
                value); // range between 100 and 20000
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Bool extra; the constructor passes true.
        /// </summary>
        public void LightSet(bool enable)
        {
            if (_context == null) return;
            var intent = new Intent(KeyLightAction).PutExtra(KeyLightAction, enable);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Action only, with no extra. ScanStart, ScanStop, ResultScan, ShowUi and UnlockScanKey
        /// send bare actions in the same way.
        /// </summary>
        public void LockScanKey()
        {
            if (_context == null) return;
            var intent = new Intent(KeyLockScanAction);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Sends the enable action with true. For BlueBird the action comes from
        /// ScanResultReceiver.Bbapi.ActionBarcodeOpen, and the extra key follows whichever action
        /// was chosen.
        /// </summary>
        public void Open()
        {
            if (_context == null) return;
            var key = KeyBarcodeEnablescannerAction;
            if (DeviceName == DeviceName.BlueBird) key = ScanResultReceiver.Bbapi.ActionBarcodeOpen;
            var intent = new Intent(key).PutExtra(key, true);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Sends the bare KeyResetAction broadcast.
        /// </summary>
        public void ResultScan() // helthcare used
        {
            if (_context == null) return;
            var intent = new Intent(KeyResetAction);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Bare start-decode action; ScanStop sends the matching stop.
        /// </summary>
        public void ScanStart()
        {
            if (_context == null) return;
            var intent = new Intent(KeyBarcodeStartscanAction);
            _context.SendBroadcast(intent);
        }

        public void ScanStop()
        {
            if (_context == null) return;
            var intent = new Intent(KeyBarcodeStopscanAction);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Bool extra on the failure-broadcast action; the constructor does not send it.
        /// </summary>
        public void SetErrorBroadCast(bool enable)
        {
            if (_context == null) return;
            var intent = new Intent(KeyFailurebroadcastAction).PutExtra(KeyFailurebroadcastAction, enable);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// The mode goes as an int extra.
        /// </summary>
        public void SetOutputMode(int mode) // 0 broadcast, 2, keyboard
        {
            if (_context == null) return;
            var intent = new Intent(KeyOutputAction).PutExtra(KeyOutputAction, mode);
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// A bare action under the com.android.auto.iscan name rather than an android.intent one.
        /// </summary>
        public void ShowUi()
        {
            if (_context == null) return;
            var intent = new Intent(KeyShowiscanui);
            _context.SendBroadcast(intent);
        }

        public void TimeOutSet(int value)
        {
            if (_context == null) return;
            var intent = new Intent(KeyTimeoutAction).PutExtra(KeyTimeoutAction, value); // 0-30s, 0 = max
            _context.SendBroadcast(intent);
        }

        /// <summary>
        /// Reverses LockScanKey, which the constructor sends.
        /// </summary>
        public void UnlockScanKey() // helthcare used
        {
            if (_context == null) return;
            var intent = new Intent(KeyUnlockScanAction);
            _context.SendBroadcast(intent);
        }
    }
}
