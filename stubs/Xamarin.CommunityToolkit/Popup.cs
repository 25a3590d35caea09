// Stand-in for the Xamarin Community Toolkit popup: a content holder that is "shown" by being kept
// in Popup.Opened until Dismiss hands its result back to ShowPopupAsync.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class PopupClosedEventArgs : EventArgs
    {
        public PopupClosedEventArgs(object result) => Result = result;
        public object Result { get; }
    }

    public class Popup : ContentView
    {
        /// <summary>Popups shown and not yet dismissed, newest last.</summary>
        public static List<Popup> Opened { get; } = new List<Popup>();

        internal TaskCompletionSource<object> Completion;

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), default(Size));

        [TypeConverter(typeof(SizeTypeConverter))]
        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public event EventHandler<PopupClosedEventArgs> Dismissed;

        public void Dismiss(object result)
        {
            if (!Opened.Remove(this)) return;
            Dismissed?.Invoke(this, new PopupClosedEventArgs(result));
            Completion?.TrySetResult(result);
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        public static void ShowPopup(this INavigation navigation, Popup popup) => ShowPopupAsync(navigation, popup);

        /// <summary>
        /// Nothing is displayed in this stub: the popup is only added to Popup.Opened and its task
        /// waits for Dismiss, whereas the toolkit shows the popup on screen.
        /// </summary>
        public static Task<object> ShowPopupAsync(this INavigation navigation, Popup popup)
        {
            popup.Completion = new TaskCompletionSource<object>();
            Popup.Opened.Add(popup);
            return popup.Completion.Task;
        }
    }
}
