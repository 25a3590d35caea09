/*
 * Plain settings holder for the login token and dates, BaseLinker synchronization, image download
 * and camera or OTG scan options, with no logic of its own; UtilityModule.Settings exposes it.
 */
using System;

namespace JallaNor.Modules
{
    public class SettingsModule
    {
        public string LoginToken { get; set; }

        public DateTime LoginLicenceDate { get; set; }

        public DateTime LoginSynchroDate { get; set; }

        public bool CzyDzwiek { get; set; }
        public double Glosnosc { get; set; }
        public bool SynchronizeBaseLinker { get; set; }
        public bool DownloadImages { get; set; }

        public bool CameraScan { get; set; }
        public bool OtgScan { get; set; }
        public string OtgPreffix { get; set; }
        public string OtgSuffix { get; set; }
    }
}
