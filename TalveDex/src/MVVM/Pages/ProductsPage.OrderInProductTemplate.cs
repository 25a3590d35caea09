/*
 * Builds the row template for the product screen's order list: a three-column grid showing order
 * number, ordered quantity and gathered quantity. Each row's texts and colours bind by property
 * name to OrderInProductViewModel. A tap anywhere on the row goes to SelectOrderInProduct_OnTapped
 * with the row's item attached.
 */
using TalveDex.Interfaces;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace TalveDex.MVVM.Pages
{
    public partial class ProductsPage : BasePage<ProductsPageModel>, IScannerPage
    {
        private DataTemplate CreateOrderInProductTemplate()
        {
            // The factory runs once for each row created, so every row gets its own grid, labels
            // and tap recognizer, and the handler is subscribed once per row.
            return new DataTemplate(() =>
            {
                var grid = new Grid { ColumnSpacing = 0 };
                // The order column takes whatever width is left after the two fixed 70-unit
                // quantity columns.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });

                var tap = new TapGestureRecognizer();
                tap.Tapped += SelectOrderInProduct_OnTapped;
                // Binding "." passes the row's whole binding context as the command parameter, so
                // the Tapped handler can tell which order was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The recognizer sits on the grid rather than on a label, so a tap on any of the
                // three cells counts.
                grid.GestureRecognizers.Add(tap);

                var orderLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                orderLabel.SetBinding(Label.TextProperty, nameof(OrderInProductViewModel.OrderId));
                // The order number's text colour comes from the view model, while its cell
                // background stays black.
                orderLabel.SetBinding(Label.TextColorProperty, nameof(OrderInProductViewModel.OrderTextColor));

                var orderInner = new StackLayout();
                orderInner.Children.Add(orderLabel);

                var orderCell = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Black,
                    Padding = new Thickness(5)
                };
                // The column indexes 0, 1 and 2 match the three column definitions added above.
                Grid.SetColumn(orderCell, 0);
                orderCell.Children.Add(orderInner);
                grid.Children.Add(orderCell);

                // The ordered-quantity cell has a fixed dim gray background; only the gathered
                // cell changes colour.
                var quantityCell = new StackLayout
                {
                    BackgroundColor = Color.DimGray,
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5)
                };
                Grid.SetColumn(quantityCell, 1);
                var quantityLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityLabel.SetBinding(Label.TextProperty, nameof(OrderInProductViewModel.OrderQuantity));
                quantityCell.Children.Add(quantityLabel);
                grid.Children.Add(quantityCell);

                var gatherCell = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5)
                };
                // Binding the gathered cell's background to GatherLabelColor gives the per-row
                // status colour; the label inside keeps its default text colour.
                gatherCell.SetBinding(VisualElement.BackgroundColorProperty, nameof(OrderInProductViewModel.GatherLabelColor));
                Grid.SetColumn(gatherCell, 2);
                var gatherLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                gatherLabel.SetBinding(Label.TextProperty, nameof(OrderInProductViewModel.OrderGatherQuantity));
                gatherCell.Children.Add(gatherLabel);
                grid.Children.Add(gatherCell);

                return grid;
            });
        }
    }
}
