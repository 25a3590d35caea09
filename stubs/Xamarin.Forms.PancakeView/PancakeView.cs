// Stand-in for the PancakeView package: a ContentView carrying corner radius and border values.
namespace Xamarin.Forms.PancakeView
{
    public class Border
    {
        public Color Color { get; set; } = Color.Default;
        public int Thickness { get; set; }
    }

    /// <summary>
    /// These values are only stored here; the real PancakeView also draws the rounded corners and
    /// the border.
    /// </summary>
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));

        public static readonly BindableProperty BorderProperty =
            BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null);

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Border Border
        {
            get => (Border)GetValue(BorderProperty);
            set => SetValue(BorderProperty, value);
        }
    }
}
