// Stand-in for the DevExpress popup: a ContentView whose content is visible only while IsOpen.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Popup
{
    /// <summary>
    /// Shows inline, not overlaid; AllowScrim draws nothing.
    /// </summary>
    public class DXPopup : ContentView
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(DXPopup), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((DXPopup)b).IsVisible = (bool)n);

        public static readonly BindableProperty AllowScrimProperty =
            BindableProperty.Create(nameof(AllowScrim), typeof(bool), typeof(DXPopup), true);

        public DXPopup() => IsVisible = false;

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public bool AllowScrim { get => (bool)GetValue(AllowScrimProperty); set => SetValue(AllowScrimProperty, value); }
    }
}
