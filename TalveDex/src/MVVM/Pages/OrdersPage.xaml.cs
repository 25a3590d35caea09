/*
 * Code-behind for a screen listing the orders of one pick-up view. OnLoadPage picks the current
 * pick-up view in the shared UtilityModule singleton, downloads orders through its gathering
 * service, then fills the view model's collection from that service's Orders list. OnAppearing and
 * each successful approval rebuild the list the same way. A scanned value is matched to an order
 * by delivery package number. While the approve-by-label popup is open a match is approved,
 * otherwise its order page opens, as it does when a list item is tapped.
 */
using System.Linq;

using JallaNor.Modules;
using JallaNor.Model;
using JallaNor.Model.ProfileModels;

using MvvmHelpers;
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using TalveDex.Utils;
using JallaNor.Services;

using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrdersPage : BasePage<OrdersPageModel>, IScannerPage
	{


        public OrdersPage () : base(new OrdersPageModel()) 
		{
			InitializeComponent ();

            CameraToolbarItem.Parent = this;
		}

        public async void OnLoadPage(int pickUpViewId)
        {
            // An id of zero returns at once, leaving the current view and the list unchanged.
            if (pickUpViewId == 0) return;

            // The shared current view is set first because ApproveOrder later reads its StatusType
            // to choose the approval call.
            UtilityModule.Instance.CurrentPickUpView = UtilityModule.Instance.PickUpViewList.Find(pickUpView => pickUpView.Id == pickUpViewId);
            ViewModel.PickUpViewName = UtilityModule.Instance.CurrentPickUpView.Name;

            // The bool result of the download is not used; the list is rebuilt from the service's
            // Orders afterwards either way.
            await Tools.OnLoadingPopup<bool>(
                "Pobieranie zamówień...", () => UtilityModule.Instance.AtOrdersGatheringService.DownloadOrders()
            );

            RefreshCollectionView();
        }

        public override async void ServeScanResult(ScanType scanType, string scanedValue)
        {
            // Exact string match on the package number; if several orders share it, the first one
            // in the list is used.
            var foundOrder = UtilityModule.Instance.AtOrdersGatheringService.Orders.FirstOrDefault(order => order.DeliveryPackageNr == scanedValue);
            if (foundOrder == null)
            {
                Tools.ShowMessage(this, "Nie znaleziono zamówienia");
                Tools.Mowa("Nie znaleziono zamówienia");
            }
            else
            {
                // An open popup means label mode, started by ShowPopup.
                if (ApproveByPackageNrPopup.IsOpen)
                {
                    await ApproveOrder(foundOrder);
                    if (ViewModel.OrderViewModels.Count == 0)
                    {
                        ApproveByPackageNrPopup.IsOpen = false;
                    }
                }
                else
                {
                    OpenOrderPage(foundOrder.OrderId);
                }
            }
        }

        public async System.Threading.Tasks.Task ApproveOrder(Order order)
        {
            // An order with no products passes, since All returns true on an empty sequence.
            bool allPositionsGathered = order.Products.All(p => p.FullyGathered);
            if (!allPositionsGathered)
            {
                await DisplayAlert("", "Zamówienie nie zostało skompletowane", "Ok");
                return;
            }

            // Stays false when the status type is neither Standard nor Grouped, so no message,
            // speech or refresh follows.
            bool isSuccess = false;

            if (UtilityModule.Instance.CurrentPickUpView.StatusType == PickUpStatusType.Standard)
                isSuccess = await Tools.OnLoadingPopup<bool>(
                    "Zatwierdzanie zamówienia...", () => UtilityModule.Instance.AtOrdersGatheringService.ApproveOrdersByStandard(new string[] { order.OrderId })
                );

            // Grouped approval sends the order id paired with the order's current PickUpStatus.
            if (UtilityModule.Instance.CurrentPickUpView.StatusType == PickUpStatusType.Grouped)
                isSuccess = await Tools.OnLoadingPopup<bool>(
                    "Zatwierdzanie zamówienia...", () => UtilityModule.Instance.AtOrdersGatheringService.ApproveOrdersByGrouped(new Dictionary<string, PickUpStatus> { { order.OrderId, order.PickUpStatus } })
                );

            if (!isSuccess) return;

            Tools.ShowMessage(this, $"Zamówienie {order.OrderId} zostało zatwierdzone");
            Tools.Mowa("Zamówienie zostało zatwierdzone");
            RefreshCollectionView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CameraToolbarItem.IsVisible = Config.CameraScan;

            try
            {
                RefreshCollectionView();
            }
            catch { }
        }

        /// <summary>
        /// A new OrderViewModel is made for every service order and the whole collection is swapped
        /// in one ReplaceRange call. An empty result shows the "no orders" message instead of the
        /// list.
        /// </summary>
        public void RefreshCollectionView()
        {
            ViewModel.OrderViewModels.ReplaceRange(
                UtilityModule.Instance.AtOrdersGatheringService.Orders.ConvertAll(order => new OrderViewModel(order))
            );

            ViewModel.IsErrorVisible = ViewModel.OrderViewModels.Count == 0;
            ViewModel.IsCollectionViewVisible = !ViewModel.IsErrorVisible;
        }

        void OrderViewModel_Tapped(object sender, EventArgs e)
        {
            // The gesture's CommandParameter is bound to the item itself, so Parameter holds the
            // tapped OrderViewModel.
            OpenOrderPage(((OrderViewModel)((TappedEventArgs)e).Parameter).OrderId);
        }

        static async void OpenOrderPage(string orderId)
        {
            // Navigates to the products page, passing the id as the order_id query parameter.
            await Shell.Current.GoToAsync($"/{nameof(OrderProductsPage)}?order_id={orderId}");
        }

        public void ShowPopup()
        {
            ApproveByPackageNrPopup.IsOpen = true;
        }
    }
}
