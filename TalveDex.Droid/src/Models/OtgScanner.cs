/*
 * Rebuilds scanner text that arrives one key at a time. Read is fed each key, watches for the
 * configured prefix, collects keys until the suffix, then hands back the text between them. State
 * carries over between calls, so one instance must see every key in order.
 */
using TalveDex.Utils;
using Rg.Plugins.Popup.Services;

namespace TalveDex.Droid.Models
{
    public class OtgScanner
    {
        /// <summary>
        /// Config may hold \n, \r and \t as two-character escapes; these are turned into the real
        /// control characters.
        /// </summary>
        private static string Prefix => Config.OtgPreffix
            .Replace("\\n", "\n")
            .Replace("\\r", "\r")
            .Replace("\\t", "\t");

        private static string Suffix => Config.OtgSuffix
            .Replace("\\n", "\n")
            .Replace("\\r", "\r")
            .Replace("\\t", "\t");


        private bool IsBusy { get; set; }
        private string Message { get; set; } = string.Empty;
        private string TemporaryPrefixRead { get; set; } = string.Empty;

        public bool Read(string key, out string readOutput)
        {
            readOutput = null;
            StartReading(key);
            if (IsBusy) Message += key;
            StopReading();
            if (IsBusy) return true;
            // Message begins with the key that completed the prefix, so one leading character is
            // dropped. Example: prefix "#", suffix newline, keys #, 1, 2, newline. The first three
            // calls return true; the last returns false with output "12".
            readOutput = Prefix.Length > 0 && Message.Length > 0 ? Message.Substring(1) : Message;

            if (!string.IsNullOrEmpty(readOutput))
                Message = string.Empty;

            return IsBusy;
        }

        private void StartReading(string key)
        {
            if (IsBusy) return;

            TemporaryPrefixRead += key;

            if (TemporaryPrefixRead.Length > Prefix.Length)
                TemporaryPrefixRead = TemporaryPrefixRead.Substring(TemporaryPrefixRead.Length - Prefix.Length);

            if (TemporaryPrefixRead != Prefix) return;
            TemporaryPrefixRead = string.Empty;
            IsBusy = true;
            Message = string.Empty;
        }

        private void StopReading()
        {
            if (!IsBusy || !Message.EndsWith(Suffix)) return;

            Message = Message.Substring(0, Message.Length - Suffix.Length);
            IsBusy = false;
        }
    }
}
