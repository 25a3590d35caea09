/*
 * Builds in code the card shown for each product in the page's list. A factory template creates a
 * PancakeView whose content, colors and visibility are all bound by name to ProductViewModel
 * properties. Pairs of views share one slot and are switched by separate flags. An expandable
 * stack at the bottom lists the orders that contain the product.
 */
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TalveDex.MVVM.Pages;

public partial class ProductsPage : BasePage<ProductsPageModel>, IScannerPage
{
    /// <summary>
    /// Returns a template rather than a finished view, so a list can build one card per item. Each
    /// card's binding context is its item, and every property name below must exist on that item
    /// for its binding to show anything.
    /// </summary>
    private DataTemplate CreateProductTemplate()
    {
        // The lambda runs each time a card is created, so no view is shared between items.
        return new DataTemplate(() =>
        {
            var card = new PancakeView();
            card.SetBinding(PancakeView.BorderProperty, nameof(ProductViewModel.PancakeBorder));

            var cardTap = new TapGestureRecognizer();
            // The "." path binds the parameter to the whole item, so a tap carries the product's
            // view model itself rather than one of its fields.
            cardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            cardTap.Tapped += Product_OnTapped;
            card.GestureRecognizers.Add(cardTap);

            var loadedImage = new Image();
            // The image and the two-line EAN placeholder have separate flags, IsImageLoaded and
            // IsImageNotLoaded. If both were true, both would show, stacked in the order they are
            // added below.
            loadedImage.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductViewModel.IsImageLoaded));
            loadedImage.SetBinding(Image.SourceProperty, nameof(ProductViewModel.ImageSource));

            var eanPlaceholder = new StackLayout();
            eanPlaceholder.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductViewModel.IsImageNotLoaded));
            var eanLabel1 = new Label();
            eanLabel1.SetBinding(Label.TextProperty, nameof(ProductViewModel.EanLabel1));
            var eanLabel2 = new Label();
            eanLabel2.SetBinding(Label.TextProperty, nameof(ProductViewModel.EanLabel2));
            eanPlaceholder.Children.Add(eanLabel1);
            eanPlaceholder.Children.Add(eanLabel2);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextColorProperty, nameof(ProductViewModel.NameColor));
            nameLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductName));

            var locationBaseLabel = new Label();
            locationBaseLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductLocationBase));

            var locationInformationLabel = new Label();
            // Location detail can appear as text or as a colored box, and each has its own
            // visibility flag, so the item decides which form shows.
            locationInformationLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductViewModel.IsLocationInformationString));
            locationInformationLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductLocationInformation));

            var locationInformationBox = new BoxView();
            locationInformationBox.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductViewModel.IsLocationInformationColor));
            locationInformationBox.SetBinding(BoxView.ColorProperty, nameof(ProductViewModel.LocationInformationColor));

            var eanLabel = new Label();
            eanLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductEan));

            var skuLabel = new Label();
            skuLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductSku));

            var quantityLabel = new Label();
            quantityLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductQuantity));

            var gatherLabel = new Label();
            gatherLabel.SetBinding(Label.TextColorProperty, nameof(ProductViewModel.GatherLabelColor));
            gatherLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.ProductGatherQuantity));

            var currentOrderLayout = new StackLayout();
            // The selected order's id, quantity and picked count show only while
            // IsOrderSelectedInCurrentProduct is true.
            currentOrderLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductViewModel.IsOrderSelectedInCurrentProduct));
            var currentOrderIdLabel = new Label();
            currentOrderIdLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.CurrentOrderId), BindingMode.TwoWay);
            var currentOrderQuantityLabel = new Label();
            currentOrderQuantityLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.CurrentOrderQuantity));
            var currentOrderGatherLabel = new Label();
            currentOrderGatherLabel.SetBinding(Label.TextColorProperty, nameof(ProductViewModel.CurrentOrderGatherLabelColor));
            currentOrderGatherLabel.SetBinding(Label.TextProperty, nameof(ProductViewModel.CurrentOrderGatherQuantity));
            currentOrderLayout.Children.Add(currentOrderIdLabel);
            currentOrderLayout.Children.Add(currentOrderQuantityLabel);
            currentOrderLayout.Children.Add(currentOrderGatherLabel);

            var arrowImage = new Image();
            var arrowTap = new TapGestureRecognizer();
            // This is the same whole-item parameter as the card tap, so both gestures pass the
            // same product.
            arrowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            arrowTap.Tapped += ExpandOrders_OnTapped;
            arrowImage.GestureRecognizers.Add(arrowTap);
            arrowImage.SetBinding(Image.SourceProperty, nameof(ProductViewModel.ArrowIcon));

            var ordersLayout = new StackLayout();
            // One child is generated for each entry of OrderInProductViewModels, and the list
            // stays hidden until IsOrdersExpanded is true.
            ordersLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProductViewModel.OrderInProductViewModels));
            ordersLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductViewModel.IsOrdersExpanded));
            BindableLayout.SetItemTemplate(ordersLayout, CreateOrderInProductTemplate());

            // Children stack top to bottom in the order they are added, so this sequence sets the
            // card's visual order.
            var content = new StackLayout();
            content.Children.Add(loadedImage);
            content.Children.Add(eanPlaceholder);
            content.Children.Add(nameLabel);
            content.Children.Add(locationBaseLabel);
            content.Children.Add(locationInformationLabel);
            content.Children.Add(locationInformationBox);
            content.Children.Add(eanLabel);
            content.Children.Add(skuLabel);
            content.Children.Add(quantityLabel);
            content.Children.Add(gatherLabel);
            content.Children.Add(currentOrderLayout);
            content.Children.Add(arrowImage);
            content.Children.Add(ordersLayout);

            // The stack is the card's only content, so the bound border wraps every field.
            card.Content = content;
            return card;
        });
    }
}
