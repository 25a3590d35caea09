// Stand-in for the ZXing camera scanner page: no camera here, the host delivers the code read
// (Deliver) to the page that is open, which raises OnScanResult while it is scanning.
using System.Linq;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        /// <summary>The scanner page currently open, or null.</summary>
        public static ZXingScannerPage Current { get; private set; }

        public event ScanResultDelegate OnScanResult;

        bool isScanning;
        public bool IsScanning
        {
            get => isScanning;
            set { isScanning = value; if (value) Current = this; }
        }

        public bool IsTorchOn { get; set; }

        public ZXingScannerPage()
        {
            Title = "Scanner";
            Content = new Label { Text = "Camera scanner", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }

        /// <summary>Hands a code read by the camera to the page; ignored unless it is scanning.</summary>
        public void Deliver(string text, BarcodeFormat format)
        {
            if (!IsScanning) return;
            OnScanResult?.Invoke(new Result(text, null, null, format));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Current = this;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Current == this) Current = null;
        }

        protected override bool OnBackButtonPressed()
        {
            if (Current == this) Current = null;
            var nav = Application.Current?.MainPage?.Navigation ?? Navigation;
            if (nav.ModalStack.LastOrDefault() == this) nav.PopModalAsync();
            return true;
        }
    }
}
