using Xamarin.Forms;

namespace TalveDex.MVVM.CustomControls
{
    /// <summary>
    /// A toolbar item that leaves its page's toolbar while IsVisible is false and comes back when
    /// it is true. The page is the Parent set before the first change.
    /// </summary>
    public class HideableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HideableToolbarItem), true, propertyChanged: OnIsVisibleChanged);

        private Page _page;

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            _page = Parent as Page ?? _page;
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (HideableToolbarItem)bindable;
            if (item._page == null)
            {
                return;
            }

            if ((bool)newValue && !item._page.ToolbarItems.Contains(item))
            {
                item._page.ToolbarItems.Add(item);
            }
            else if (!(bool)newValue)
            {
                item._page.ToolbarItems.Remove(item);
            }
        }
    }
}
