using System;

namespace TalveDex.Droid.Models
{
    /// <summary>
    /// Thrown while a scan result is served when the device's scanning has to be started again.
    /// </summary>
    public class RestartScanException : Exception
    {
    }
}
