/*
 * UI helpers shared by pages: an alert posted to the main thread, a loading popup wrapped around
 * async work, and text-to-speech. SetSpeechOptions looks up the speech locale once, and Mowa then
 * uses it for every phrase.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using TalveDex.MVVM.PopupPages;
using TalveDex.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalveDex.Models
{
    public static class Tools
    {
        /// <summary>
        /// Stays null when no locale has the language "pl" or when the lookup fails.
        /// </summary>
        private static Locale SpeechLocale;

        public static void ShowMessage(Page page, string message)
        {
            // Posted to the main thread, so it can be called from any thread. It returns before
            // the alert is shown or closed.
            Device.BeginInvokeOnMainThread(() => page.DisplayAlert("", message, "Ok"));
        }

        /// <summary>
        /// Shows the loading popup while the work runs and closes it when the work ends, even when
        /// it throws.
        /// </summary>
        public static async Task<T> OnLoadingPopup<T>(string loadingMessage, Func<Task<T>> func)
        {
            var popup = new LoadingPopupPage(loadingMessage);
            await PopupNavigation.Instance.PushAsync(popup);
            try
            {
                return await func();
            }
            finally
            {
                await PopupNavigation.Instance.RemovePageAsync(popup);
            }
        }

        /// <summary>
        /// Wraps the work as one returning true, so tasks without a result share the same popup
        /// handling.
        /// </summary>
        public static Task OnLoadingPopup(string loadingMessage, Func<Task> func)
        {
            return OnLoadingPopup(loadingMessage, async () =>
            {
                await func();
                return true;
            });
        }

        /// <summary>
        /// Speaks the text in Polish at the volume set in Config, when sound is on.
        /// </summary>
        public static async void Mowa(string text)
        {
            if (!Config.CzyDzwiek)
            {
                return;
            }

            try
            {
                // Config.Glosnosc is scaled from 0–100 to the 0–1 range of Volume, so 75 gives
                // 0.75. Any failure to speak is swallowed.
                await TextToSpeech.SpeakAsync(text, new SpeechOptions { Locale = SpeechLocale, Volume = (float)(Config.Glosnosc / 100d) });
            }
            catch
            {
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. A Mowa call made right after it may still run
        /// before the locale is set.
        /// </summary>
        public static async void SetSpeechOptions()
        {
            try
            {
                SpeechLocale = (await TextToSpeech.GetLocalesAsync()).FirstOrDefault(locale => locale.Language == "pl");
            }
            catch
            {
            }
        }
    }
}
