using TalveDex.Utils;
using Xamarin.Forms;

namespace TalveDex.MVVM.CustomControls
{
    /// <summary>
    /// The Shell flyout header: the application's description and version.
    /// </summary>
    public class FlyoutHeaderTemplate : ContentView
    {
        public FlyoutHeaderTemplate()
        {
            Padding = new Thickness(20);
            Content = new Label { Text = $"{Config.About}\nWersja {Config.Version}", FontAttributes = FontAttributes.Bold };
        }
    }
}
