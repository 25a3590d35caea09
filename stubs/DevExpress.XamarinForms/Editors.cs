// Stand-in for the DevExpress editors: each is the plain Xamarin.Forms control it replaces (Entry,
// Picker, CheckBox, Button) with the DevExpress property names the pages set.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    public enum IconVisibility { Auto, Always, Never }
    public enum CheckBoxPosition { Start, End }

    /// <summary>Properties shared by all editors, settable on any of them (also from styles).</summary>
    public static class EditBase
    {
        public static readonly BindableProperty LabelFontSizeProperty =
            BindableProperty.CreateAttached("LabelFontSize", typeof(double), typeof(EditBase), 14d);
        public static readonly BindableProperty BoxPaddingProperty =
            BindableProperty.CreateAttached("BoxPadding", typeof(Thickness), typeof(EditBase), default(Thickness));
        public static readonly BindableProperty LabelColorProperty =
            BindableProperty.CreateAttached("LabelColor", typeof(Color), typeof(EditBase), Color.Default);

        public static double GetLabelFontSize(BindableObject o) => (double)o.GetValue(LabelFontSizeProperty);
        public static void SetLabelFontSize(BindableObject o, double v) => o.SetValue(LabelFontSizeProperty, v);
        public static Thickness GetBoxPadding(BindableObject o) => (Thickness)o.GetValue(BoxPaddingProperty);
        public static void SetBoxPadding(BindableObject o, Thickness v) => o.SetValue(BoxPaddingProperty, v);
        public static Color GetLabelColor(BindableObject o) => (Color)o.GetValue(LabelColorProperty);
        public static void SetLabelColor(BindableObject o, Color v) => o.SetValue(LabelColorProperty, v);
    }

    public class TextEdit : Entry
    {
        public static readonly BindableProperty LabelFontSizeProperty = EditBase.LabelFontSizeProperty;
        public static readonly BindableProperty BoxPaddingProperty = EditBase.BoxPaddingProperty;
        public static readonly BindableProperty LabelColorProperty = EditBase.LabelColorProperty;
        /// <summary>
        /// The label is only copied into Placeholder, so it shows inside the empty box and vanishes
        /// once text is typed, unlike the DevExpress editor, whose label floats above the box.
        /// </summary>
        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(TextEdit), null,
                propertyChanged: (b, o, n) => ((TextEdit)b).Placeholder = (string)n);
        /// <summary>
        /// Focus colours, icon colours, corner radius, border thickness and start icon are only
        /// stored here and change nothing on screen, unlike the DevExpress editor, which draws with
        /// them.
        /// </summary>
        public static readonly BindableProperty FocusedLabelColorProperty =
            BindableProperty.Create(nameof(FocusedLabelColor), typeof(Color), typeof(TextEdit), Color.Default);
        public static readonly BindableProperty FocusedBorderColorProperty =
            BindableProperty.Create(nameof(FocusedBorderColor), typeof(Color), typeof(TextEdit), Color.Default);
        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(TextEdit), Color.Default);
        public static readonly BindableProperty ClearIconColorProperty =
            BindableProperty.Create(nameof(ClearIconColor), typeof(Color), typeof(TextEdit), Color.Default);
        public static readonly BindableProperty ClearIconVisibilityProperty =
            BindableProperty.Create(nameof(ClearIconVisibility), typeof(IconVisibility), typeof(TextEdit), IconVisibility.Auto);
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(TextEdit), default(CornerRadius));
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(TextEdit), 1d);
        public static readonly BindableProperty StartIconProperty =
            BindableProperty.Create(nameof(StartIcon), typeof(ImageSource), typeof(TextEdit), null);

        public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
        public Thickness BoxPadding { get => (Thickness)GetValue(BoxPaddingProperty); set => SetValue(BoxPaddingProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
        public Color FocusedLabelColor { get => (Color)GetValue(FocusedLabelColorProperty); set => SetValue(FocusedLabelColorProperty, value); }
        public Color FocusedBorderColor { get => (Color)GetValue(FocusedBorderColorProperty); set => SetValue(FocusedBorderColorProperty, value); }
        public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
        public Color ClearIconColor { get => (Color)GetValue(ClearIconColorProperty); set => SetValue(ClearIconColorProperty, value); }
        public IconVisibility ClearIconVisibility { get => (IconVisibility)GetValue(ClearIconVisibilityProperty); set => SetValue(ClearIconVisibilityProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public ImageSource StartIcon { get => (ImageSource)GetValue(StartIconProperty); set => SetValue(StartIconProperty, value); }
    }

    public class PasswordEdit : TextEdit
    {
        public static readonly BindableProperty PasswordIconColorProperty =
            BindableProperty.Create(nameof(PasswordIconColor), typeof(Color), typeof(PasswordEdit), Color.Default);

        /// <summary>
        /// The text stays masked; there is no icon to reveal it, so PasswordIconColor has no
        /// effect.
        /// </summary>
        public PasswordEdit() => IsPassword = true;

        public Color PasswordIconColor { get => (Color)GetValue(PasswordIconColorProperty); set => SetValue(PasswordIconColorProperty, value); }
    }

    public class ComboBoxEdit : Picker
    {
        public static readonly BindableProperty LabelFontSizeProperty = EditBase.LabelFontSizeProperty;
        public static readonly BindableProperty BoxPaddingProperty = EditBase.BoxPaddingProperty;
        /// <summary>
        /// The label becomes the Picker title rather than a floating label.
        /// </summary>
        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(ComboBoxEdit), null,
                propertyChanged: (b, o, n) => ((ComboBoxEdit)b).Title = (string)n);
        public static readonly BindableProperty SelectedValueProperty =
            BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(ComboBoxEdit), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ComboBoxEdit)b).SelectValue(n));

        string displayMember;

        public ComboBoxEdit()
        {
            SelectedIndexChanged += (s, e) =>
            {
                SelectedValue = SelectedItem;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler SelectionChanged;

        public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
        public Thickness BoxPadding { get => (Thickness)GetValue(BoxPaddingProperty); set => SetValue(BoxPaddingProperty, value); }
        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

        /// <summary>With no value member the value is the item itself.</summary>
        public object SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }

        /// <summary>Name of the item property shown for each item.</summary>
        public string DisplayMember
        {
            get => displayMember;
            set { displayMember = value; ItemDisplayBinding = string.IsNullOrEmpty(value) ? null : new Binding(value); }
        }

        /// <summary>
        /// A value that equals none of the items sets SelectedItem to null, which clears the
        /// selection.
        /// </summary>
        void SelectValue(object value)
        {
            var item = value == null ? null : (ItemsSource ?? (IList)Items).Cast<object>().FirstOrDefault(i => Equals(i, value));
            if (!Equals(SelectedItem, item)) SelectedItem = item;
        }
    }

    public class CheckEdit : CheckBox
    {
        public static readonly BindableProperty LabelFontSizeProperty = EditBase.LabelFontSizeProperty;
        public static readonly BindableProperty LabelColorProperty = EditBase.LabelColorProperty;
        /// <summary>
        /// Label is stored but never drawn, since the underlying CheckBox has no text, unlike the
        /// DevExpress check editor, which shows it beside the box.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(CheckEdit), null);
        /// <summary>
        /// CheckBoxColor sets the box colour for both states; CheckedCheckBoxColor and
        /// CheckBoxPosition are ignored.
        /// </summary>
        public static readonly BindableProperty CheckBoxColorProperty =
            BindableProperty.Create(nameof(CheckBoxColor), typeof(Color), typeof(CheckEdit), Color.Default,
                propertyChanged: (b, o, n) => ((CheckEdit)b).Color = (Color)n);
        public static readonly BindableProperty CheckedCheckBoxColorProperty =
            BindableProperty.Create(nameof(CheckedCheckBoxColor), typeof(Color), typeof(CheckEdit), Color.Default);
        public static readonly BindableProperty CheckBoxPositionProperty =
            BindableProperty.Create(nameof(CheckBoxPosition), typeof(CheckBoxPosition), typeof(CheckEdit), CheckBoxPosition.Start);
        public static readonly BindableProperty CheckBoxAlignmentProperty =
            BindableProperty.Create(nameof(CheckBoxAlignment), typeof(TextAlignment), typeof(CheckEdit), TextAlignment.Center);

        public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public Color CheckBoxColor { get => (Color)GetValue(CheckBoxColorProperty); set => SetValue(CheckBoxColorProperty, value); }
        public Color CheckedCheckBoxColor { get => (Color)GetValue(CheckedCheckBoxColorProperty); set => SetValue(CheckedCheckBoxColorProperty, value); }
        public CheckBoxPosition CheckBoxPosition { get => (CheckBoxPosition)GetValue(CheckBoxPositionProperty); set => SetValue(CheckBoxPositionProperty, value); }
        public TextAlignment CheckBoxAlignment { get => (TextAlignment)GetValue(CheckBoxAlignmentProperty); set => SetValue(CheckBoxAlignmentProperty, value); }
    }

    public class SimpleButton : Button
    {
        /// <summary>
        /// PressedBorderColor and ShowShadow are only stored; just BorderThickness reaches the
        /// button, as its BorderWidth.
        /// </summary>
        public static readonly BindableProperty PressedBorderColorProperty =
            BindableProperty.Create(nameof(PressedBorderColor), typeof(Color), typeof(SimpleButton), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(SimpleButton), 0d,
                propertyChanged: (b, o, n) => ((SimpleButton)b).BorderWidth = (double)n);
        public static readonly BindableProperty ShowShadowProperty =
            BindableProperty.Create(nameof(ShowShadow), typeof(bool), typeof(SimpleButton), false);

        public Color PressedBorderColor { get => (Color)GetValue(PressedBorderColorProperty); set => SetValue(PressedBorderColorProperty, value); }
        public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public bool ShowShadow { get => (bool)GetValue(ShowShadowProperty); set => SetValue(ShowShadowProperty, value); }
    }
}
