/*
 * Drives picking for one order, keeping the selected order and product on the shared UtilityModule
 * singleton's AtOrdersGatheringService. OnLoadPage clears both selections, looks up the order by
 * id, fills the view model's list and starts image downloads. Scans and row taps pick a product
 * through SelectProduct. Add, subtract and edit requests go through ChangeActionOfGatherValue to
 * ChangeGatherValue, which asks the service to apply the change and then redraws that row through
 * NotifyProduct. ApproveOrder requires every product to be fully gathered and approves by the
 * current pick-up view's status type; GoBack optionally synchronizes before it navigates to the
 * order list.
 */
using System;
using JallaNor.Modules;
using JallaNor.Model;
using JallaNor.Model.ProfileModels;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using TalveDex.MVVM.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalveDex.Models;
using TalveDex.MVVM.ViewModels;
using TalveDex.MVVM.CustomControls;
using TalveDex.Utils;
using TalveDex.Interfaces;
namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderProductsPage : BasePage<OrderProductsPageModel>, IScannerPage
    {
        public OrderProductsPage() : base(new OrderProductsPageModel())
        {
            InitializeComponent();
            CameraToolbarItem.Parent = this; //Trik
        }

        #region Implements IScannerPage
        /// <summary>
        /// Merotoryczny parametr orderId (używany tylko w jednym miejscu)
        /// </summary>
        /// <param name="orderId"></param>
        public void OnLoadPage(string orderId)
        {
            // Both selections are cleared before the id check, so a null or empty id still leaves
            // no order and no product selected.
            UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct = null;
            UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder = null;
            if (string.IsNullOrEmpty(orderId))
                return;

            GC.Collect();
            ViewModel.Title = orderId;

            // The order must be set before RefreshCollectionView and DownloadImages run, because
            // both read CurrentOrder.
            UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder =
                UtilityModule.Instance.AtOrdersGatheringService.Orders.Find(order => order.OrderId == orderId);

            RefreshCollectionView();
            DownloadImages();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Visibility is read again from Config every time the page appears, so a changed
            // setting takes effect on the next visit.
            CameraToolbarItem.IsVisible = Config.CameraScan;
        }

        public override void ServeScanResult(ScanType scanType, string scanedValue)
        {
            // The sort key is false for products still open, and false sorts first. When two
            // lines share an EAN, an open one is therefore found before a fully gathered one.
            // OrderBy is stable, so list order decides otherwise.
            OrderProduct product = UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder.Products.OrderBy(p => p.FullyGathered)
                .FirstOrDefault(p => p.Ean == scanedValue);
            if (product == null)
            {
                Tools.ShowMessage(this, "Błędny kod EAN");
                Tools.Mowa("Błędny kod EAN");
                return;
            }
            SelectProduct(product);
            // A successful scan selects the product and applies a change with ChangeGatherValue's
            // default value of 1.
            ChangeActionOfGatherValue(TypeOfChangingGatherValue.Plus);
        }
        #endregion Implements IScannerPage

        #region Events
        private void OrderProduct_OnTapped(object sender, EventArgs e)
        {
            // The parameter is the row's OrderProductViewModel, because the XAML binds
            // CommandParameter to "{Binding .}".
            TappedEventArgs tappedEventArgs = (TappedEventArgs)e;
            OrderProductViewModel orderProductViewModel = (OrderProductViewModel)tappedEventArgs.Parameter;
            // The match is by reference, so this finds the same OrderProduct instance that the
            // tapped view model wraps.
            SelectProduct(UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder.Products
                .FirstOrDefault(p => p == orderProductViewModel.Product));
        }
        /// <summary>
        /// Ustawia wybrany produkt jako aktywny
        /// </summary>
        /// <param name="orderProduct"></param>
        private void SelectProduct(OrderProduct orderProduct)
        {
            // Selecting the line with the same OrderProductId returns early, and no row is redrawn.
            if (UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct != null && UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct.OrderProductId == orderProduct.OrderProductId)
                return;
            // The previous product is kept so that both the old row and the new row are redrawn.
            // On a first selection it is null, and NotifyProduct's catch absorbs that.
            OrderProduct previousProduct = UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct;
            UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct = orderProduct;
            NotifyProduct(previousProduct);
            NotifyProduct(orderProduct);
        }
        /// <summary>
        /// Odświeża CollectionView
        /// </summary>
        private void RefreshCollectionView()
        {
            // Every product gets a fresh view model and the whole list content is replaced. A null
            // Products list yields an empty list.
            ViewModel.OrderProductViewModels.ReplaceRange(UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder.Products?.ConvertAll(oProduct =>
                new OrderProductViewModel(oProduct)) ?? new List<OrderProductViewModel>());
        }

        /// <summary>
        /// Vewnętrrzny click na pozycje zmieniający wartość (ilość), używany jako wskaznik dla wartości z xaml
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeGatherValue_Tapped(object sender, EventArgs e)
        {
            // The XAML passes "-1", "0" or "1" from the minus, pencil and plus buttons, and that
            // number is cast directly to the enum.
            TypeOfChangingGatherValue typeOfChangingGatherValue =
                (TypeOfChangingGatherValue)int.Parse(((TappedEventArgs)e).Parameter.ToString());
            ChangeActionOfGatherValue(typeOfChangingGatherValue);
        }
        public async void GoBack()
        {
            // Synchronization runs under a loading popup and finishes before navigation starts.
            if (Config.SynchronizeBaseLinker)
            {
                await Tools.OnLoadingPopup("Synchronizacja...", async () => {
                    await UtilityModule.Instance.BaseLinkerGatherSynchronizeService.InvokeOnTimerActions();
                });
            }
            await App.AppShell.GoToAsync("//PickUpViewsListPage/OrdersPage");
        }
        protected override bool OnBackButtonPressed()
        {
            // GoBack is async void, so returning true blocks the default back handling while
            // navigation continues afterwards.
            GoBack();
            return true;
        }
        public async void ApproveOrder()
        {
            Order currentOrder = UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder;
            // All returns true for an empty product list, so an order with no products passes this
            // check.
            if (!currentOrder.Products.All(p => p.FullyGathered))
            {
                DisplayAlert("", "Zamówienie nie zostało skompletowane", "Ok");
                return;
            }

            // If the status type is neither Standard nor Grouped, result stays false and the page
            // stays open.
            bool result = false;
            if (UtilityModule.Instance.CurrentPickUpView.StatusType == PickUpStatusType.Standard)
                result = await Tools.OnLoadingPopup("Zatwierdzanie zamówienia...", async () =>
                {
                    return await UtilityModule.Instance.AtOrdersGatheringService.ApproveOrdersByStandard(new string[] { currentOrder.OrderId });
                });

            if (UtilityModule.Instance.CurrentPickUpView.StatusType == PickUpStatusType.Grouped)
                result = await Tools.OnLoadingPopup("Zatwierdzanie zamówienia...", async () =>
                {
                    // Grouped approval sends the order id together with the order's own
                    // PickUpStatus, whereas Standard sends only the id.
                    return await UtilityModule.Instance.AtOrdersGatheringService.ApproveOrdersByGrouped(
                        new Dictionary<string, PickUpStatus>() { { currentOrder.OrderId, currentOrder.PickUpStatus } }
                    );
                });


            // On failure the page stays open, and no message is shown here.
            if (!result)
            {
                return;
            }

            GoBack();
        }
        #endregion Events
        #region EditGatherValuePopup
        //Buttony Ok Cancel
        private void CloseEditProductGatherValuePopup_OnClicked(object sender, EventArgs e)
        {
            EditProductGatherValuePopup.IsOpen = false;
        }
        private void EditGatherValue_OnClicked(object sender, EventArgs e)
        {
            // If the text fails to parse or overflows, nothing is applied and the popup stays open
            // with the entered text.
            int value = 0;
            try
            {
                value = int.Parse(EditProductGatherValueTextEdit.Text);
            }
            catch { return; }

            // The popup is closed before the change is applied, so an error message is not hidden
            // behind it.
            EditProductGatherValuePopup.IsOpen = false;
            ChangeGatherValue(TypeOfChangingGatherValue.Edit, value);
        }
        #endregion EditGatherValuePopup
        /// <summary>
        /// Podejmuje działania przy zmianie wartości. Dodaje, odejmuje lub edytuje.
        /// </summary>
        /// <param name="typeOfChangingGatherValue"></param>
        private void ChangeActionOfGatherValue(TypeOfChangingGatherValue typeOfChangingGatherValue)
        {
            // Edit applies nothing yet. It prefills the popup with the current gathered quantity,
            // and EditGatherValue_OnClicked applies the value later.
            if (typeOfChangingGatherValue == TypeOfChangingGatherValue.Edit)
            {
                if (UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct == null)
                {
                    Tools.ShowMessage(this, "Nie wybrano pozycji");
                    Tools.Mowa("Nie wybrano pozycji");
                    return;
                }

                EditProductGatherValueTextEdit.Text = UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct.GatherQuantity.ToString();
                EditProductGatherValuePopup.IsOpen = true;

                return;
            }
            //Dodaje albo odejmuje i ustala docelową ilość pobraną.
            ChangeGatherValue(typeOfChangingGatherValue);
        }
        /// <summary>
        /// Zmienia wartość w kompletacji dla aktualnego produktu
        /// </summary>
        /// <param name="typeOfChangingGatherValue"></param>
        /// <param name="value"></param>
        private void ChangeGatherValue(TypeOfChangingGatherValue typeOfChangingGatherValue, int value = 1)
        {
            // The service returns an error text, and null or empty means success. Add and subtract
            // use value 1, while Edit passes the entered number.
            string error = UtilityModule.Instance.AtOrdersGatheringService.ChangeGatherValueOfCurrentProduct(typeOfChangingGatherValue, value);
            if (!string.IsNullOrEmpty(error))
            {
                // The error is passed to both Tools.ShowMessage and Tools.Mowa, and the row is not
                // redrawn.
                Tools.ShowMessage(this, error);
                Tools.Mowa(error);
                return;
            }
            NotifyProduct(UtilityModule.Instance.AtOrdersGatheringService.CurrentProduct);
        }
        /// <summary>
        /// Pobiera obrazki jezeli nie ma ich w bazie.
        /// </summary>
        private async void DownloadImages()
        {
            // Image downloads are switched off entirely by Config.DownloadImages.
            if (!Config.DownloadImages)
                return;

            // Only products with a null or empty ImageSource are fetched, one after another.
            // Because the method is async void, OnLoadPage does not wait, so the list appears
            // first and rows update as images arrive.
            foreach (OrderProduct product in UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder.Products.Where(p => p.ImageSource == null || p.ImageSource.IsEmpty))
            {
                if (await ImageConverter.SaveImage(product))
                {
                    // A row is redrawn only when SaveImage reports success.
                    NotifyProduct(product);
                }
            }
        }
        /// <summary>
        /// Powiadamia ekran o zmianie.
        /// </summary>
        /// <param name="product"></param>
        public void NotifyProduct(OrderProduct product)
        {
            try
            {
                // Rows are matched by OrderProductId and replaced with a new view model, so every
                // bound property is recomputed. The catch swallows any failure, including a null
                // product.
                ViewModel.OrderProductViewModels.NotifyItem(p => p.Product.OrderProductId == product.OrderProductId, new OrderProductViewModel(product));
            }
            catch { }
        }
    }
}
