using System;

namespace TalveDex.Droid.Models
{
    public class ScannerSingleton
    {
        private ScannerSingleton()
        {
        }

        public ScanResultReceiver ScanResultReceiver { get; set; }

        private static readonly Lazy<ScannerSingleton> Lazy = new Lazy<ScannerSingleton>(() =>
        {
            var g = new ScannerSingleton();
            return g;
        });

        public static readonly ScannerSingleton Instance = Lazy.Value;
    }
}
