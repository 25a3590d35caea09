/*
 * Builds and drives the product list of the picking screen. The constructor wires the scanned-rows
 * switch and the list's property events to the page model. Scanner input goes through Scan, which
 * runs two page model commands in a fixed order and then vibrates. Row templates are built in code
 * by CreateProductView: product details, ordered and gathered quantities, and an expandable block
 * for the current order. When the list's data source changes, the templates still on screen are
 * unbound by hand so their memory is released.
 */
using DevExpress.XamarinForms.CollectionView;
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages
{
    public partial class ProductsPage : BasePage<ProductsPageModel>, IScannerPage
    {
        //szablon wiersza produktu na liście
        private View CreateProductView()
        {
            // Fixed 100x100 image with AspectFit, so pictures of any shape fit the box without
            // cropping.
            var productImage = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 100,
                HeightRequest = 100,
                Aspect = Aspect.AspectFit
            };
            // The picture and the EAN panel below use separate flags, IsImageLoaded and
            // IsImageNotLoaded, so the row model decides which of the two is shown.
            productImage.SetBinding(VisualElement.IsVisibleProperty, "IsImageLoaded");
            productImage.SetBinding(Image.SourceProperty, "ImageSource");

            // Two lines of the barcode, the second one larger (15 and 20 points).
            var eanLabel1 = new Label { FontSize = 15, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };
            eanLabel1.SetBinding(Label.TextProperty, "EanLabel1");

            var eanLabel2 = new Label { FontSize = 20, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };
            eanLabel2.SetBinding(Label.TextProperty, "EanLabel2");

            var eanLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Children =
                {
                    new StackLayout
                    {
                        // Zero spacing keeps the "EAN" caption and both code lines packed together
                        // at the centre of the black panel.
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new Label { Text = "EAN", FontSize = 12, FontAttributes = FontAttributes.Bold, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center },
                            eanLabel1,
                            eanLabel2
                        }
                    }
                }
            };
            // Fallback shown in place of the picture, inside the same 100x100 box.
            eanLayout.SetBinding(VisualElement.IsVisibleProperty, "IsImageNotLoaded");

            // Holds both the picture and the EAN fallback, so either one takes the same slot in
            // the header.
            var imageLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 100,
                HeightRequest = 100,
                Children = { productImage, eanLayout }
            };
            // Column 0 is Auto width, so the 100-point image box fixes it and the description
            // column gets the rest.
            Grid.SetColumn(imageLayout, 0);

            var nameLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 17 };
            nameLabel.SetBinding(Label.TextColorProperty, "NameColor");
            nameLabel.SetBinding(Label.TextProperty, "ProductName");

            var locationLabel = new Label { FontSize = 12 };
            locationLabel.SetBinding(Label.TextProperty, "ProductLocationBase");

            var locationInformationLabel = new Label { FontSize = 10, FontAttributes = FontAttributes.Italic };
            // The location note and the coloured dot each have their own visibility flag, so
            // either, both or neither may appear.
            locationInformationLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLocationInformationString");
            locationInformationLabel.SetBinding(Label.TextProperty, "ProductLocationInformation");

            // CornerRadius 50 on a 20x20 frame rounds it into a circle that shows
            // LocationInformationColor.
            var locationInformationFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = 0,
                Padding = 0,
                WidthRequest = 20,
                HeightRequest = 20,
                CornerRadius = 50,
                BorderColor = Color.Gray
            };
            locationInformationFrame.SetBinding(VisualElement.IsVisibleProperty, "IsLocationInformationColor");
            locationInformationFrame.SetBinding(VisualElement.BackgroundColorProperty, "LocationInformationColor");

            var descriptionLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { nameLabel, locationLabel, locationInformationLabel, locationInformationFrame }
            };
            Grid.SetColumn(descriptionLayout, 1);

            // Header row: the image slot sizes itself, and the description fills the remaining
            // width.
            var headerGrid = new Grid
            {
                Padding = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { imageLayout, descriptionLayout }
            };

            var eanLabel = new Label();
            eanLabel.SetBinding(Label.TextProperty, "ProductEan");

            var skuLabel = new Label();
            skuLabel.SetBinding(Label.TextProperty, "ProductSku");

            // EAN and SKU text sit in the Star column, to the left of the two fixed-width quantity
            // cells.
            var codesLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Black,
                Padding = 5,
                Children = { new StackLayout { Children = { eanLabel, skuLabel } } }
            };
            Grid.SetColumn(codesLayout, 0);

            var quantityLayout = new StackLayout
            {
                BackgroundColor = Color.DimGray,
                Margin = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                Children = { CreateCenteredLabel("ProductQuantity") }
            };
            // Ordered quantity in the first 70-point column on a dim grey background.
            Grid.SetColumn(quantityLayout, 1);

            var gatherLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                Children = { CreateCenteredLabel("ProductGatherQuantity") }
            };
            // Gathered quantity, with a background colour the row model supplies through
            // GatherLabelColor.
            gatherLayout.SetBinding(VisualElement.BackgroundColorProperty, "GatherLabelColor");
            Grid.SetColumn(gatherLayout, 2);

            // Star, 70 and 70 columns; ordersGrid below reuses the same widths so its
            // current-order figures line up under these quantities.
            var quantityGrid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(70) },
                    new ColumnDefinition { Width = new GridLength(70) }
                },
                Children = { codesLayout, quantityLayout, gatherLayout }
            };

            // A three-column span draws the separator across the whole row; rows 0 to 4 of
            // ordersGrid are separator, current order, separator, arrow and order list.
            var topSeparator = new BoxView { Margin = 0, BackgroundColor = Color.White, HeightRequest = 1 };
            Grid.SetColumnSpan(topSeparator, 3);
            Grid.SetColumn(topSeparator, 0);
            Grid.SetRow(topSeparator, 0);

            // Shows CurrentOrderId after the "currently gathered" caption.
            var currentOrderIdLabel = new Label { VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            currentOrderIdLabel.SetBinding(Label.TextProperty, "CurrentOrderId");

            var currentOrderLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 10,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new Label { Text = "Aktualnie zbierane:", FontSize = 12, VerticalTextAlignment = TextAlignment.Center },
                            currentOrderIdLabel
                        }
                    }
                }
            };
            Grid.SetColumn(currentOrderLayout, 0);
            Grid.SetRow(currentOrderLayout, 1);

            // Quantity of the current order, placed in the same column as the product's ordered
            // quantity.
            var currentOrderQuantityLayout = new StackLayout
            {
                BackgroundColor = Color.DimGray,
                Margin = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                Children = { CreateCenteredLabel("CurrentOrderQuantity") }
            };
            Grid.SetColumn(currentOrderQuantityLayout, 1);
            Grid.SetRow(currentOrderQuantityLayout, 1);

            var currentOrderGatherLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                Children = { CreateCenteredLabel("CurrentOrderGatherQuantity") }
            };
            // Colour for the current order's gathered cell, bound the same way as GatherLabelColor
            // above.
            currentOrderGatherLayout.SetBinding(VisualElement.BackgroundColorProperty, "CurrentOrderGatherLabelColor");
            Grid.SetColumn(currentOrderGatherLayout, 2);
            Grid.SetRow(currentOrderGatherLayout, 1);

            var bottomSeparator = new BoxView { Margin = 0, BackgroundColor = Color.White, HeightRequest = 1 };
            Grid.SetColumnSpan(bottomSeparator, 3);
            Grid.SetColumn(bottomSeparator, 0);
            Grid.SetRow(bottomSeparator, 2);

            // Arrow glyph from the font family registered as "FAS"; the row model picks the glyph
            // through ArrowIcon.
            var arrowIcon = new FontImageSource { Color = Color.White, Size = 25, FontFamily = "FAS" };
            arrowIcon.SetBinding(FontImageSource.GlyphProperty, "ArrowIcon");

            var expandOrdersTap = new TapGestureRecognizer();
            expandOrdersTap.Tapped += ExpandOrders_OnTapped;
            // The "." binding passes the row's own binding context as the tap's CommandParameter.
            expandOrdersTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var expandOrdersLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Children = { new Image { Source = arrowIcon } }
            };
            // The arrow row spans all three columns, so the whole width is a tap target.
            Grid.SetColumnSpan(expandOrdersLayout, 3);
            Grid.SetColumn(expandOrdersLayout, 0);
            Grid.SetRow(expandOrdersLayout, 3);
            expandOrdersLayout.GestureRecognizers.Add(expandOrdersTap);

            var ordersLayout = new StackLayout { Spacing = 0, Margin = new Thickness(0, 0, 0, 3) };
            // BindableLayout creates one child per entry of OrderInProductViewModels, each built
            // by CreateOrderInProductView.
            ordersLayout.SetBinding(BindableLayout.ItemsSourceProperty, "OrderInProductViewModels");
            Grid.SetColumnSpan(ordersLayout, 3);
            Grid.SetColumn(ordersLayout, 0);
            Grid.SetRow(ordersLayout, 4);
            // The order list stays hidden until IsOrdersExpanded is true; the arrow row above
            // stays visible either way.
            ordersLayout.SetBinding(VisualElement.IsVisibleProperty, "IsOrdersExpanded");
            BindableLayout.SetItemTemplate(ordersLayout, CreateOrderInProductTemplate());

            var ordersGrid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(70) },
                    new ColumnDefinition { Width = new GridLength(70) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    topSeparator,
                    currentOrderLayout,
                    currentOrderQuantityLayout,
                    currentOrderGatherLayout,
                    bottomSeparator,
                    expandOrdersLayout,
                    ordersLayout
                }
            };
            // The whole current-order block, including the arrow and list, appears only when
            // IsOrderSelectedInCurrentProduct is true.
            ordersGrid.SetBinding(VisualElement.IsVisibleProperty, "IsOrderSelectedInCurrentProduct");

            var productTap = new TapGestureRecognizer();
            productTap.Tapped += Product_OnTapped;
            productTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            // Card with rounded corners. Its background is black at about 13 percent opacity
            // (0.13333334), so the page colour shows through.
            var productView = new PancakeView
            {
                CornerRadius = 20,
                BackgroundColor = new Color(0, 0, 0, 0.13333334),
                Margin = 10,
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children = { headerGrid, quantityGrid, ordersGrid }
                }
            };
            // The border comes from the row's PancakeBorder, so the row model controls how a row
            // is highlighted.
            productView.SetBinding(PancakeView.BorderProperty, "PancakeBorder");
            productView.GestureRecognizers.Add(productTap);

            return productView;
        }

        /// <summary>
        /// Makes a centred label whose text is bound to the given path. The path is resolved
        /// against the binding context the label inherits from its row.
        /// </summary>
        private static Label CreateCenteredLabel(string path)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
