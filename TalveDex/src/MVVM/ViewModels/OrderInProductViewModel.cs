/*
 * Wraps one order's share of a product for display on the gathering screen, turning its id,
 * quantities and state into text and colours. Selection and the grouped-status suffix are read
 * from the shared singleton's gathering service and current pick-up view each time a property is
 * read. None of these values is cached, and no change notifications are raised for them.
 */
using System.Linq;
using JallaNor.Model;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using MvvmHelpers;
using Xamarin.Forms;

namespace TalveDex.MVVM.ViewModels
{
    public class OrderInProductViewModel : ObservableObject
    {
        #region constructors

        public OrderInProductViewModel(OrderInProduct orderInProduct)
        {
            OrderInProduct = orderInProduct;
        }

        #endregion

        #region public properties

        public OrderInProduct OrderInProduct { get; }

        public bool IsOrderSelected
        {
            get
            {
                try
                {
                    // Any exception, such as when no order is current, is treated as not selected.
                    return UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct.OrderId == OrderInProduct.OrderId;
                }
                catch
                {
                    return false;
                }
            }
        }

        public string OrderId
        {
            get
            {
                var pickUpView = UtilityModule.Instance.CurrentPickUpView;
                var statusSeparator = pickUpView.Profile.StatusSeparator;
                var idBuilder = new System.Text.StringBuilder();
                idBuilder.Append(OrderInProduct.OrderId);
                // Only grouped pick-up views whose status has present parts get a suffix. Example:
                // order id 123 whose last present part is P gives "123 - P".
                if (pickUpView.StatusType == PickUpStatusType.Grouped &&
                    OrderInProduct.PickUpStatus.IsPresentParts(statusSeparator))
                {
                    idBuilder.Append($" - {OrderInProduct.PickUpStatus.PresentParts(statusSeparator).Last()}");
                }
                return idBuilder.ToString();
            }
        }

        public string OrderQuantity
        {
            get => $"{OrderInProduct.Quantity} szt.";
        }

        public string OrderGatherQuantity
        {
            get => $"{OrderInProduct.GatherQuantity} szt.";
        }

        public Color OrderTextColor
        {
            get
            {
                // The check goes through IsOrderSelected, so a failed lookup also falls back to
                // white.
                return IsOrderSelected ? Color.Yellow : Color.White;
            }
        }

        public Color GatherLabelColor
        {
            get
            {
                return OrderInProduct.FullyGathered ? Color.DarkGreen : Color.DarkRed;
            }
        }

        #endregion
    }
}
