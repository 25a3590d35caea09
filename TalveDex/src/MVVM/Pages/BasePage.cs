/*
 * Base pages bind their page model, give the model a reference back to the page, and take the
 * model's title. Each page activates the shared hardware scanner service while it is shown and
 * deactivates it when it disappears. A camera scan opens a modal ZXing page, closes it on the
 * first result, and passes the text to the page through ServeScanResult, which does nothing unless
 * a subclass overrides it. GetScanEditor returns null by default.
 */
using System;
using System.Linq;
using JallaNor.Modules;
using TalveDex.MVVM.PageModels;
using TalveDex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace TalveDex.MVVM.Pages
{
    public class BasePage<T> : BasePage where T : BasePageModel
    {
        public T? ViewModel { get; set; }

        public BasePage(T? viewModel)
        {
            // A null model leaves the page unbound with no title.
            if (viewModel is null) return;
            viewModel.ProtectedPage = this;
            ViewModel = viewModel;
            BindingContext = viewModel;
            Title = ViewModel.Title;
        }
    }

    public class BasePage : ContentPage
    {
        public virtual void ServeScanResult(ScanType scanType, string? scanedValue)
        {
        }

        public async void ServeZXingScannerPage()
        {
            // Scanning stops with an alert unless camera permission is granted.
            if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
            {
                DisplayAlert("", "Nie przyznano uprawnień do aparatu", "Ok");
                return;
            }
            

            var scannerPage = new ZXingScannerPage
            {
                IsScanning = true,
                IsTorchOn = true
            };
            
            scannerPage.OnScanResult += result => 
            {
                // Scanning is switched off at once so the page stops decoding while it is being
                // closed.
                scannerPage.IsScanning = false;
                // Closing the modal page and handling the result are both moved to the main
                // thread, since the handler may run off the UI thread.
                Device.BeginInvokeOnMainThread(() => 
                { 
                    scannerPage.SendBackButtonPressed();
                    ServeScanResult(ScanType.All, result.Text);
                });
            };

            await Navigation.PushModalAsync(scannerPage);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with OnDisappearing, so the scanner service targets only the page on screen.
            ActiveScanner();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DeactiveScanner();
        }

        public void ActiveScanner()
        {
            App.ScannerService.Activate(this);
        }

        public void DeactiveScanner()
        {
            App.ScannerService.Deactivate();
        }

        public virtual Entry? GetScanEditor()
        {
            return default;
        }
    }
}
