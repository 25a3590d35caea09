/*
 * Holds one process-wide ScanResultReceiver slot, so every ScannerService instance reads and
 * replaces the same registered receiver.
 */
using System;

namespace TalveDex.Droid.Models
{
    public class ScannerSingleton
    {
        private ScannerSingleton()
        {
        }

        public ScanResultReceiver ScanResultReceiver { get; set; }

        private static readonly Lazy<ScannerSingleton> Lazy = new Lazy<ScannerSingleton>(() => new ScannerSingleton());

        public static readonly ScannerSingleton Instance = Lazy.Value;
    }
}
