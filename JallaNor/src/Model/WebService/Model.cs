/*
 * Result models of the web API calls. RespWb is the raw outcome of one post, RespApi the licence
 * answer, and RespSettings the operator's settings with their profiles and views. RespResult and
 * RespSettingResult pair the raw outcome with its parsed model.
 */
using System.Collections.Generic;
using System.Net;

namespace JallaNor.Model.WebService.Model
{
    /// <summary>
    /// PostAsync sets only Network, for a failed connection. Every answer that came back keeps the
    /// default None.
    /// </summary>
    public enum PridarexErrorCode
    {
        None,
        Network
    }

    /// <summary>
    /// What came back from the web API: Data holds the answer's value (the token after a login),
    /// Msg the server's message when it refused.
    /// </summary>
    public class RespWb
    {
        public bool Success { get; set; }

        public string Msg { get; set; }

        public object Data { get; set; }

        public PridarexErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Stays 0 when no answer arrived at all.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
    }

    public class RespApi
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Kept as text; nothing here parses it into a date.
        /// </summary>
        public string LicenceDate { get; set; }

        public bool SettingUpdate { get; set; }
    }

    public class RespResult
    {
        public RespApi RespApi { get; set; }

        public RespWb RespWb { get; set; }
    }

    public class RespSettingResult
    {
        public RespWb RespWb { get; set; }

        public RespSettings RespSettings { get; set; }
    }

    public class RespSettings
    {
        public bool QuantityUpdateBl { get; set; }

        public bool DownloadImages { get; set; }

        public bool CameraScan { get; set; }

        public bool OtgScan { get; set; }

        public string OtgPreffix { get; set; }

        public string OtgSuffix { get; set; }

        /// <summary>
        /// Starts empty, so a settings answer without profiles gives an empty list.
        /// </summary>
        public List<RespSettingsProfile> Profiles { get; set; } = new List<RespSettingsProfile>();
    }

    public class RespSettingsProfile
    {
        public string Name { get; set; }

        public string ApiLink { get; set; }

        public string ApiToken { get; set; }

        public string StatusSeparator { get; set; }

        public string LocationSeparator { get; set; }

        public string LocationInfoSeparator { get; set; }

        /// <summary>
        /// Starts empty, so a profile without views gives an empty list.
        /// </summary>
        public List<RespSettingsView> ViewList { get; set; } = new List<RespSettingsView>();
    }

    public class RespSettingsView
    {
        public string Name { get; set; }

        /// <summary>
        /// Arrives as text, while PickUpView stores its status and list types as numbers.
        /// </summary>
        public string StatusType { get; set; }

        public string ListType { get; set; }

        public string StatusFromId { get; set; }

        public string StatusFromName { get; set; }

        public string StatusToId { get; set; }

        public string StatusToName { get; set; }
    }
}
