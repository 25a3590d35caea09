/*
 * Presents one order in a list, exposing read-only text built from the order's fields. The
 * grouped-status properties check the current pick-up view on the shared singleton each time they
 * are read. OrderValue totals the order lines on demand.
 */
using System.Globalization;
using System.Linq;
using JallaNor.Model;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using MvvmHelpers;

namespace TalveDex.MVVM.ViewModels
{
    public class OrderViewModel : ObservableObject
    {
        #region constructors

        public OrderViewModel(Order order)
        {
            Order = order;
        }

        #endregion

        #region private properies

        private Order Order { get; }

        #endregion

        #region public properties

        public string OrderId
        {
            get => Order.OrderId;
        }

        public string OrderDate
        {
            get => Order.DateAdd.ToString("", CultureInfo.CurrentCulture);
        }

        public string OrderDeliveryNumber
        {
            get => Order.DeliveryPackageNr;
        }

        public string PositionsCount
        {
            get => $"Ilość pozycji: {Order.Products.Count}";
        }

        public string OrderUserLogin
        {
            get => Order.UserLogin;
        }

        public string OrderGroupedStatus
        { 
            get
            {
                // Last throws when PresentParts returns an empty sequence.
                var statusSeparator = UtilityModule.Instance.CurrentPickUpView.Profile.StatusSeparator;
                return Order.PickUpStatus.PresentParts(statusSeparator).Last();
            }
        }

        public bool OrderGroupedStatusVisible
        {
            get
            {
                var pickUp = UtilityModule.Instance.CurrentPickUpView;
                var statusSeparator = pickUp.Profile.StatusSeparator;
                // Standard views never show the grouped status, whatever the order's status holds.
                if (pickUp.StatusType == PickUpStatusType.Standard)
                {
                    return false;
                }
                return Order.PickUpStatus.IsPresentParts(statusSeparator);
            }
        }

        public string OrderValue
        {
            // Each line's price times quantity is computed as a double and converted to decimal
            // before summing. Example: 12.50 × 2 plus 3.00 × 1 gives 28, followed by the currency.
            get => $"{Order.Products.Sum(product => (decimal)((double)product.PriceBrutto * product.Quantity))} " + Order?.Currency;
        }

        public bool OrderDeliveryVisible
        {
            // The delivery row is hidden when the package number is null or empty.
            get => !string.IsNullOrEmpty(OrderDeliveryNumber);
        }

        #endregion

    }
}
