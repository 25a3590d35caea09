// Stand-in for the DevExpress collection view: a scrollable stack that builds one view per item of
// ItemsSource from ItemTemplate, sorted by SortDescriptions, rebuilt when the source changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using DevExpress.Data;
using DevExpress.XamarinForms.CollectionView.Internal;
using Xamarin.Forms;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    public class SortDescription
    {
        public string FieldName { get; set; }
        public ColumnSortOrder SortOrder { get; set; } = ColumnSortOrder.Ascending;
    }
}

namespace DevExpress.XamarinForms.CollectionView
{
    /// <summary>
    /// Unlike the DevExpress control, nothing is virtualized or recycled: a view is built for every
    /// item and all of them stay in the scroll view at once.
    /// </summary>
    public class DXCollectionView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DXCollectionView), null,
                propertyChanged: (b, o, n) => ((DXCollectionView)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DXCollectionView), null,
                propertyChanged: (b, o, n) => ((DXCollectionView)b).Rebuild());

        readonly StackLayout host = new StackLayout { Spacing = 0 };
        readonly List<KeyValuePair<object, View>> shown = new List<KeyValuePair<object, View>>();

        public DXCollectionView()
        {
            Content = host;
            SortDescriptions.CollectionChanged += (s, e) => Rebuild();
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public ObservableCollection<SortDescription> SortDescriptions { get; } = new ObservableCollection<SortDescription>();

        /// <summary>The items currently shown, in display order.</summary>
        public IReadOnlyList<object> VisibleItems => shown.Select(p => p.Key).ToList();

        /// <summary>The view built for an item, or null when the item is not shown.</summary>
        public View GetItemView(object item) => shown.FirstOrDefault(p => Equals(p.Key, item)).Value;

        /// <summary>Taps the item's view as a finger would: fires the first tap recognizer in it.</summary>
        public bool TapItem(object item)
        {
            var view = GetItemView(item);
            return view != null && TapHelper.Tap(view);
        }

        void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged o) o.CollectionChanged -= OnSourceCollectionChanged;
            if (newSource is INotifyCollectionChanged n) n.CollectionChanged += OnSourceCollectionChanged;
            Rebuild();
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// Any change to the source, the template or the sort list throws away every item view and
        /// builds them all anew, so per-item view state is lost, where the DevExpress control
        /// updates only the changed rows.
        /// </summary>
        void Rebuild()
        {
            host.Children.Clear();
            shown.Clear();
            var source = ItemsSource;
            if (source == null) return;
            IEnumerable<object> items = source.Cast<object>().ToList();
            foreach (var sort in SortDescriptions.Where(s => s.SortOrder != ColumnSortOrder.None).Reverse())
            {
                Func<object, object> key = i => i?.GetType().GetProperty(sort.FieldName)?.GetValue(i);
                items = sort.SortOrder == ColumnSortOrder.Ascending ? items.OrderBy(key, Comparer<object>.Default) : items.OrderByDescending(key, Comparer<object>.Default);
            }
            foreach (var item in items)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template?.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                shown.Add(new KeyValuePair<object, View>(item, view));
                host.Children.Add(view);
            }
        }
    }
}

namespace DevExpress.XamarinForms.CollectionView.Internal
{
    /// <summary>Fires tap gesture recognizers the way the platform does when a view is touched.</summary>
    public static class TapHelper
    {
        static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        public static bool Tap(View view)
        {
            var (tap, owner) = Find(view);
            if (tap == null) return false;
            if (SendTapped != null) SendTapped.Invoke(tap, new object[] { owner });
            else if (tap.Command?.CanExecute(tap.CommandParameter) == true) tap.Command.Execute(tap.CommandParameter);
            return true;
        }

        static (TapGestureRecognizer, View) Find(Element element)
        {
            if (element is View v)
            {
                var own = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (own != null) return (own, v);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                var found = Find(child);
                if (found.Item1 != null) return found;
            }
            return (null, null);
        }
    }
}
