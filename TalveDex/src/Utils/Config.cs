/*
 * Exposes the app's user settings as static properties backed by the device's key-value
 * preferences, and keeps the shared in-memory settings object in step with them. Each getter reads
 * the stored value with a fallback default. Each setter writes to the in-memory object first and
 * then persists the value, so both stores agree after any assignment. GenerateSettings builds a
 * fresh snapshot from the stored values. SetValuesFromRespSettings copies the scanner and sync
 * options from a server response through those same setters.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using TalveDex.Interfaces;
using JallaNor.Modules;
using JallaNor.Model.WebService.Model;
using System;

namespace TalveDex.Utils
{
    public static class Config
    {
        #region Settings

        /// <summary>
        /// Every value is read from preferences, not from the shared object, so the snapshot
        /// reflects what is persisted, including the defaults for keys that were never written.
        /// </summary>
        public static SettingsModule GenerateSettings()
        {
            return new SettingsModule
            {
                LoginToken = LoginToken,
                LoginLicenceDate = LoginLicenceDate,
                LoginSynchroDate = LoginSynchroDate,
                CzyDzwiek = CzyDzwiek,
                Glosnosc = Glosnosc,
                SynchronizeBaseLinker = SynchronizeBaseLinker,
                DownloadImages = DownloadImages,
                CameraScan = CameraScan,
                OtgScan = OtgScan,
                OtgPreffix = OtgPreffix,
                OtgSuffix = OtgSuffix,
            };
        }

        /// <summary>
        /// Only the sync, image and scanner options are copied, so the login values, sound flag and
        /// volume keep their current values. Because each assignment goes through a setter, every
        /// copied value is both stored and mirrored into the shared settings object. respSettings
        /// must not be null.
        /// </summary>
        public static void SetValuesFromRespSettings(RespSettings respSettings)
        {
            SynchronizeBaseLinker = respSettings.QuantityUpdateBl;
            DownloadImages = respSettings.DownloadImages;
            CameraScan = respSettings.CameraScan;
            OtgScan = respSettings.OtgScan;
            OtgPreffix = respSettings.OtgPreffix;
            OtgSuffix = respSettings.OtgSuffix;
        }

        /// <summary>
        /// This is resolved from the singleton on every access, so the setters always write to
        /// whichever settings instance the utility module holds at that moment.
        /// </summary>
        private static SettingsModule SettingsModule
        {
            get => UtilityModule.Instance.Settings;
        }

        #endregion

        #region version

        public static string Version 
        { 
            get => VersionTracking.CurrentVersion;
        }

        #endregion

        /// <summary>
        /// The value comes from the platform implementation registered for IDeviceGuid on each
        /// read, and nothing is cached here.
        /// </summary>
        public static string Guid
        {
            get => DependencyService.Get<IDeviceGuid>().GetGuid();
        }

        #region preferences

        public static string LoginToken
        {
            // The key is the property name, so renaming the property would orphan the values
            // already stored on devices. The same pattern applies to every property below.
            get => Preferences.Get(nameof(LoginToken), "");
            set
            {
                SettingsModule.LoginToken = value;
                Preferences.Set(nameof(LoginToken), value);
            }
        }

        public static DateTime LoginLicenceDate
        {
            // DateTime.MinValue is the fallback when no licence date has been stored yet.
            get => Preferences.Get(nameof(LoginLicenceDate), DateTime.MinValue);
            set
            {
                SettingsModule.LoginLicenceDate = value;
                Preferences.Set(nameof(LoginLicenceDate), value);
            }
        }

        public static DateTime LoginSynchroDate
        {
            get => Preferences.Get(nameof(LoginSynchroDate), DateTime.MinValue);
            set
            {
                SettingsModule.LoginSynchroDate = value;
                Preferences.Set(nameof(LoginSynchroDate), value);
            }
        }

        public static bool CzyDzwiek
        {
            // This defaults to true until a value is stored.
            get => Preferences.Get(nameof(CzyDzwiek), true);
            set
            {
                SettingsModule.CzyDzwiek = value;
                Preferences.Set(nameof(CzyDzwiek), value);
            }
        }

        public static double Glosnosc
        {
            // This falls back to 50 until a value is stored.
            get => Preferences.Get(nameof(Glosnosc), 50d);
            set
            {
                SettingsModule.Glosnosc = value;
                Preferences.Set(nameof(Glosnosc), value);
            }
        }

        public static bool SynchronizeBaseLinker
        {
            get => Preferences.Get(nameof(SynchronizeBaseLinker), false);
            set
            {
                SettingsModule.SynchronizeBaseLinker = value;
                Preferences.Set(nameof(SynchronizeBaseLinker), value);
            }
        }

        public static bool DownloadImages
        {
            get => Preferences.Get(nameof(DownloadImages), false);
            set
            {
                SettingsModule.DownloadImages = value;
                Preferences.Set(nameof(DownloadImages), value);
            }
        }

        public static bool CameraScan
        {
            get => Preferences.Get(nameof(CameraScan), false);
            set
            {
                SettingsModule.CameraScan = value;
                Preferences.Set(nameof(CameraScan), value);
            }
        }

        public static bool OtgScan
        {
            get => Preferences.Get(nameof(OtgScan), false);
            set
            {
                SettingsModule.OtgScan = value;
                Preferences.Set(nameof(OtgScan), value);
            }
        }

        public static string OtgPreffix
        {
            get => Preferences.Get(nameof(OtgPreffix), "");
            set
            {
                SettingsModule.OtgPreffix = value;
                Preferences.Set(nameof(OtgPreffix), value);
            }
        }

        public static string OtgSuffix
        {
            get => Preferences.Get(nameof(OtgSuffix), "");
            set
            {
                SettingsModule.OtgSuffix = value;
                Preferences.Set(nameof(OtgSuffix), value);
            }
        }

        #endregion

        #region api

        public const string AddresDlaNowychProfili = @"https://api.baselinker.com/connector.php";

        #endregion

        public const string About = "Aplikacja do synchronizacji zamówień z BaseLinker.";
    }
}
