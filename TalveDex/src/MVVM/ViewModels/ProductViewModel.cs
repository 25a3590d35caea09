/*
 * Builds a display-ready snapshot of one product for the picking screen. All values are computed
 * once in the constructor from the product, the current order in the shared gathering service, and
 * the current pick-up view's profile separators. It picks which order's location to show, formats
 * current-order and total quantities as "N szt." strings, and chooses label colours. The child
 * order list is filled only when the service reports orders as expanded, and no value changes
 * after construction.
 */
using System.Linq;
using System.Text;
using JallaNor.Model;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using JallaNor.Services;
using TalveDex.Models;
using Xamarin.Forms;

namespace TalveDex.MVVM.ViewModels
{
    public class ProductViewModel : ProductBaseViewModel<ProductWithOrders, AtProductsGatheringService>
    {
        public PridarexObservableCollectionView<OrderInProductViewModel> OrderInProductViewModels { get; } = new PridarexObservableCollectionView<OrderInProductViewModel>();
    
        public ProductViewModel(ProductWithOrders product) : base(product)
        {
            // The current order goes to the front when it belongs to this product, because the
            // sort key is true only for the matching id and OrderByDescending puts true first
            // while keeping the rest in order. Example: ids 7 and 9 with current 9 give 9; with
            // current 4 nothing matches and 7 is used. An empty order list leaves Order null.
            Order = GatheringService.CurrentOrderInProduct is null
                ? Product.Orders.FirstOrDefault()
                : Product.Orders.OrderByDescending(o => o.OrderProductId == GatheringService.CurrentOrderInProduct.OrderProductId).FirstOrDefault();
            SetCurrentOrderId();
            try
            {
                // With no current order the lambda dereferences null and the catch yields false;
                // with an empty order list Any returns false without calling the lambda.
                IsOrderSelectedInCurrentProduct = Product.Orders.Any(order => order.OrderProductId == GatheringService.CurrentOrderInProduct.OrderProductId);
            }
            catch
            {
                IsOrderSelectedInCurrentProduct = false;
            }
            // Without a current order both quantities read "0 szt." and the order counts as not
            // fully gathered.
            CurrentOrderQuantity = $"{GatheringService.CurrentOrderInProduct?.Quantity ?? 0} szt.";
            CurrentOrderGatherQuantity = $"{GatheringService.CurrentOrderInProduct?.GatherQuantity ?? 0} szt.";
            IsCurrentOrderFullyGathered = GatheringService.CurrentOrderInProduct?.FullyGathered ?? false;
            try
            {
                // Any exception here, including a null Order or a missing pick-up view, leaves the
                // location part empty.
                ProductLocationBase = Order.Location.GetLocationBase(UtilityModule.Instance.CurrentPickUpView.Profile.LocationInfoSeparator);
            }
            catch
            {
                ProductLocationBase = "";
            }
            try
            {
                ProductLocationInformation = Order.Location.GetLocationInformations(UtilityModule.Instance.CurrentPickUpView.Profile.LocationInfoSeparator);
            }
            catch
            {
                ProductLocationInformation = "";
            }
            // Only a hex code is read as a colour; anything else gives Color.Default and is shown as
            // text, otherwise as a colour swatch, so exactly one of the two flags is true.
            LocationInformationColor = System.Text.RegularExpressions.Regex.IsMatch(ProductLocationInformation, "^#?[0-9A-Fa-f]+$")
                ? Color.FromHex(ProductLocationInformation) : Color.Default;
            IsLocationInformationString = LocationInformationColor.IsDefault;
            IsLocationInformationColor = !IsLocationInformationString;
            IsOrdersExpanded = GatheringService.IsOrderExpanded;
            ArrowIcon = IsOrdersExpanded ? "\uF106" : "\uF107";
            CurrentOrderGatherLabelColor = IsCurrentOrderFullyGathered ? Color.DarkGreen : Color.DarkRed;
            // All returns true for an empty list, so a product without orders shows green.
            GatherLabelColor = Product.Orders.All(o => o.FullyGathered) ? Color.Green : Color.Red;
            // When collapsed, the child list stays empty as created.
            if (IsOrdersExpanded) OrderInProductViewModels.ReplaceRange(IsOrdersExpanded ? Product.Orders.ConvertAll(o => new OrderInProductViewModel(o)) : new System.Collections.Generic.List<OrderInProductViewModel>());
            // Totals cover every order, not only the current one: quantities 3 and 5 give "8
            // szt.".
            ProductQuantity = $"{Product.Orders.ConvertAll(o => o.Quantity).Sum()} szt.";
            ProductGatherQuantity = $"{Product.Orders.ConvertAll(o => o.GatherQuantity).Sum()} szt.";
        }

        /// <summary>
        /// Read from the UtilityModule singleton on every access.
        /// </summary>
        protected sealed override AtProductsGatheringService GatheringService => UtilityModule.Instance.AtProductsGatheringService;
        public string? ProductLocationInformation { get; }

        public string? ProductLocationBase { get; }
        
        public string ProductQuantity { get; }
        
        public string ProductGatherQuantity { get; }

        private OrderInProduct Order { get; }

        public bool IsOrderSelectedInCurrentProduct { get; }

        /// <summary>
        /// The label is the OrderId, plus " - " and the last PresentParts element for Grouped
        /// status views. No current order gives an empty label, but the pick-up view and its
        /// profile are read before that check and must exist.
        /// </summary>
        private void SetCurrentOrderId()
        {
            var currentOrder = UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct;
            var pickupView = UtilityModule.Instance.CurrentPickUpView;
            var separator = pickupView.Profile.StatusSeparator;

            if (currentOrder is null)
            {
                CurrentOrderId = "";
                return;
            }

            var idBuilder = new StringBuilder();
            idBuilder.Append(currentOrder.OrderId);
        
            if (pickupView.StatusType == PickUpStatusType.Grouped && currentOrder.PickUpStatus.IsPresentParts(separator))
            {
                idBuilder.Append($" - {currentOrder.PickUpStatus.PresentParts(separator).Last()}");
            }
        
            CurrentOrderId = idBuilder.ToString();
        }
        public string CurrentOrderId { get; private set; }
        public string CurrentOrderQuantity { get; }
        public string CurrentOrderGatherQuantity { get; }
        public bool IsCurrentOrderFullyGathered { get; }
        public bool IsLocationInformationString { get; }
        public bool IsLocationInformationColor { get; }
        public Color LocationInformationColor { get; }
        public Color GatherLabelColor { get; }
        public Color CurrentOrderGatherLabelColor { get; }
        public bool IsOrdersExpanded { get; }
        public string? ArrowIcon { get; }
    }
}
