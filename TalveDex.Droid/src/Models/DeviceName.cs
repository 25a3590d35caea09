/*
 * Lists the scanner device kinds. Each is tagged with the IScanTypeFromDevice adapter type to
 * create and, except Other, a manufacturer string.
 */
using TalveDex.Models;

namespace TalveDex.Droid.Models
{
    public enum DeviceName
    {
        [DeviceNameAttribute(typeof(AnotherScanType))]
        Other,
        [DeviceNameAttribute(typeof(SewooScanType), "alps")]
        Sewoo,
        [DeviceNameAttribute(typeof(BlueBirdScanType), "bluebird")]
        BlueBird,
        [DeviceNameAttribute(typeof(ZebraScanType), "zebra technologies")]
        Zebra
    }
}
