/*
 * Drives a picking screen through the shared gathering service on UtilityModule.Instance, which
 * holds the product list, the current product and the current order line. OnLoadPage picks the
 * pick-up view, downloads its orders and rebuilds the list from the service's products. A scan or
 * tap selects a product and its current order line. Plus, minus and edit requests then go through
 * ChangeGatherValueOfCurrentProduct, and the affected product rows are rebuilt afterwards.
 * ApproveOrders approves the orders whose every line is fully gathered, and leaving the page can
 * start a sync before navigating up.
 */
using System;
using System.Linq;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using JallaNor.Model;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using TalveDex.Interfaces;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using TalveDex.Utils;
using MvvmHelpers;
using TalveDex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : BasePage<ProductsPageModel>, IScannerPage
    {
        #region Constructors

        public ProductsPage()
            : base(new ProductsPageModel())
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates ProductsCollectionView; binding before it
            // would dereference null.
            ApplyBindings();
            CameraToolbarItem.Parent = this;
        }

        #endregion

        #region Methods

        public async void OnLoadPage(int pickUpViewId)
        {
            // An id of zero loads nothing and leaves the current list untouched.
            if (pickUpViewId == 0)
            {
                return;
            }
            
            GC.Collect();

            // The current order line is cleared before the download so that no line from an
            // earlier view stays selected.
            UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct = null;
            UtilityModule.Instance.CurrentPickUpView = UtilityModule.Instance.PickUpViewList.Find(pickUpView => pickUpView.Id == pickUpViewId);
            ViewModel.PickUpViewName = UtilityModule.Instance.CurrentPickUpView.Name;

            await Tools.OnLoadingPopup("Pobieranie zamówień...", async () => await UtilityModule.Instance.AtProductsGatheringService.DownloadOrders());

            // The list is rebuilt only after the download has finished. DownloadImages is async
            // void, so its downloads continue in the background.
            RefreshCollectionView();
            DownloadImages();
        }

        public override void ServeScanResult(Models.ScanType scanType, string scanedValue)
        {
            // The first product whose EAN equals the scanned text exactly is used, one with an
            // order still open before a fully gathered one.
            var product = UtilityModule.Instance.AtProductsGatheringService.Products
                .OrderBy(p => p.Orders.All(o => o.FullyGathered)).FirstOrDefault(p => p.Ean == scanedValue);

            if (product == null)
            {
                Tools.ShowMessage(this, "Błędny kod EAN");
                Tools.Mowa("Błędny kod EAN");
                return;
            }

            // If the scanned product is already current, SelectProduct leaves the current order
            // line alone, so repeated scans keep adding to the same line until ChangeGatherValue
            // moves on to another line.
            SelectProduct(product);
            ChangeActionOfGatherValue(TypeOfChangingGatherValue.Plus);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CameraToolbarItem.IsVisible = Config.CameraScan;

            // The list is rebuilt each time the page appears so that it shows the service's
            // current state, and any exception is swallowed.
            try
            {
                RefreshCollectionView();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #region CollectionView

        public void NotifyProduct(ProductWithOrders productWithOrders)
        {
            try
            {
                // A fresh view model is built and passed to NotifyItem with a match on ProductId,
                // so only that product's row is rebuilt.
                var productViewModel = new ProductViewModel(productWithOrders);
                ViewModel.ProductViewModels.NotifyItem(p => p.Product.ProductId == productWithOrders.ProductId, productViewModel);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void RefreshCollectionView()
        {
            // When the service has no product list, an empty list is used, which turns on the
            // error view and hides the collection.
            ViewModel.ProductViewModels.ReplaceRange(UtilityModule.Instance.AtProductsGatheringService.Products
                ?.ConvertAll(product => new ProductViewModel(product)) ??
                new System.Collections.Generic.List<ProductViewModel>());
            ViewModel.IsErrorVisible = ViewModel.ProductViewModels.Count == 0;
            ViewModel.IsCollectionViewVisible = !ViewModel.IsErrorVisible;
        }

        private void Product_OnTapped(object sender, System.EventArgs e)
        {
            var tappedEventArgs = (TappedEventArgs)e;
            var productViewModel = (ProductViewModel)tappedEventArgs.Parameter;

            // Products without an id cannot be selected; the user gets both an on-screen message
            // and the spoken text.
            if (!productViewModel.Product.IsIdFilled)
            {
                Tools.ShowMessage(this, "Wskazany produkt nie posiada kodu id");
                Tools.Mowa("Wskazany produkt nie posiada kodu id");
                return;
            }

            SelectProduct(UtilityModule.Instance.AtProductsGatheringService.Products.FirstOrDefault(productWithOrders => productWithOrders == productViewModel.Product));
        }

        private void SelectProduct(ProductWithOrders productWithOrders)
        {
            // Selecting the product that is already current does nothing, which keeps the chosen
            // order line and the expanded state.
            if (UtilityModule.Instance.AtProductsGatheringService.CurrentProductWithOrders != null &&
                UtilityModule.Instance.AtProductsGatheringService.CurrentProductWithOrders.ProductId == productWithOrders.ProductId)
            {
                return;
            }
            
            UtilityModule.Instance.AtProductsGatheringService.IsOrderExpanded = ViewModel.IsOrderExpanded = false;

            // The previous product is captured before the current line changes so that both the
            // old and the new row can be rebuilt. On the first selection it is null, and
            // NotifyProduct swallows whatever that causes.
            var previousProductWithOrders = UtilityModule.Instance.AtProductsGatheringService.CurrentProductWithOrders;

            // The line with the lowest gathered quantity wins; on a tie the one still open comes
            // first, since false sorts before true. Example: lines gathered at 0 and 2 give the
            // line at 0.
            UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct = productWithOrders.Orders
                .OrderBy(o => o.GatherQuantity).ThenBy(o => o.FullyGathered).FirstOrDefault();

            NotifyProduct(previousProductWithOrders);
            NotifyProduct(productWithOrders);
        }

        private void ChangeGatherValue_Tapped(object sender, EventArgs e)
        {
            var tappedEventArgs = (TappedEventArgs)e;
            // The tap parameter holds the integer value of the enum, which is parsed and cast
            // here.
            var typeOfChangingGatherValue = (TypeOfChangingGatherValue)int.Parse(tappedEventArgs.Parameter.ToString());

            ChangeActionOfGatherValue(typeOfChangingGatherValue);
        }

        private void ChangeActionOfGatherValue(TypeOfChangingGatherValue typeOfChangingGatherValue)
        {
            // Edit does not change anything directly; it opens the popup, filled with the current
            // line's gathered quantity, and EditGatherValue_OnClicked applies the entered value.
            if (typeOfChangingGatherValue == TypeOfChangingGatherValue.Edit)
            {
                EditProductGatherValueTextEdit.Text = UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct.GatherQuantity.ToString();
                EditProductGatherValuePopup.IsOpen = true;

                return;
            }

            ChangeGatherValue(typeOfChangingGatherValue);
        }

        private void ChangeGatherValue(TypeOfChangingGatherValue typeOfChangingGatherValue, int value = 1)
        {
            string result = UtilityModule.Instance.AtProductsGatheringService.ChangeGatherValueOfCurrentProduct(typeOfChangingGatherValue, value);

            // A non-empty result is an error message from the service. It is shown and spoken, and
            // the row is not rebuilt.
            if (!string.IsNullOrEmpty(result))
            {
                Tools.ShowMessage(this, result);
                Tools.Mowa(result);
                return;
            }

            #region Informuje o zebraniu całego zamówienia

            // Only a plus that leaves the current line fully gathered is announced. After that,
            // the current line moves to the not-gathered line with the lowest gathered quantity;
            // if none is left, the finished line stays current.
            if (UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct.FullyGathered && typeOfChangingGatherValue == TypeOfChangingGatherValue.Plus)
            {
                Tools.ShowMessage(
                    this,
                    $"Zebrano \"{UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct.OrderId}\": {UtilityModule.Instance.AtProductsGatheringService.CurrentProductWithOrders.Name}");

                Tools.Mowa("Pozycja została zebrana");

                var notGathered = UtilityModule.Instance.AtProductsGatheringService.CurrentProductWithOrders.Orders
                    .OrderBy(o => o.GatherQuantity).FirstOrDefault(o => !o.FullyGathered);

                if (notGathered != null)
                {
                    UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct = notGathered;
                }
            }

            #endregion

            NotifyProduct(UtilityModule.Instance.AtProductsGatheringService.CurrentProductWithOrders);
        }

        public async void ApproveOrders()
        {
            // This is a deferred query over the service's products, so each use below enumerates
            // it again, in order-id order.
            var orders = UtilityModule.Instance.AtProductsGatheringService.Products
                .SelectMany(p => p.Orders).OrderBy(o => o.OrderId);

            var orderIdsAll = orders.Select(order => order.OrderId).Distinct().ToList();
            // Both lists start with the same distinct ids. Any id that has at least one line not
            // fully gathered is then removed. Example: order A is complete on every product and
            // order B has one short line, so only A is left.
            var orderIdsToAccept = orders.Select(order => order.OrderId).Distinct().ToList();

            foreach (var orderInProduct in orders)
            {
                if (!orderInProduct.FullyGathered && orderIdsToAccept.Contains(orderInProduct.OrderId))
                {
                    orderIdsToAccept.Remove(orderInProduct.OrderId);
                }
            }

            if (orderIdsToAccept.Count == 0)
            {
                _ = DisplayAlert("", "Żadne zamówienie nie zostało skompletowane", "Ok");
                return;
            }

            bool approveAnswer = false;

            // The accepted ids are a subset of all ids, so exactly one of these two prompts is
            // shown: a list of ids for a partial approval, or a warning for a full one.
            if (orderIdsAll.Count > orderIdsToAccept.Count)
            {
                approveAnswer = await DisplayAlert("Zamówienia, które zostaną zatwierdzone:", string.Join(", ", orderIdsToAccept), "Zatwierdź", "Anuluj");
            }
            if (orderIdsAll.Count == orderIdsToAccept.Count)
            {
                approveAnswer = await DisplayAlert("", "Wszystkie zamówienia zostaną zatwierdzone!", "Zatwierdź", "Anuluj");
            }

            if (!approveAnswer)
            {
                return;
            }

            bool resultOfApprove = false;

            // The approval call depends on the view's status type. Any other type leaves the
            // result false, but the list is still rebuilt.
            if (UtilityModule.Instance.CurrentPickUpView.StatusType == PickUpStatusType.Standard)
            {
                resultOfApprove = await Tools.OnLoadingPopup("Zatwierdzanie zamówień...", async () => await UtilityModule.Instance.AtProductsGatheringService.ApproveOrdersByStandard(orderIdsToAccept));

            }
            if (UtilityModule.Instance.CurrentPickUpView.StatusType == PickUpStatusType.Grouped)
            {
                // For grouped views, each order id is paired with the PickUpStatus of its first
                // line in the sorted sequence.
                var approveOrdersDict = orderIdsToAccept.ToDictionary(orderId => orderId, orderId => orders.FirstOrDefault(o => o.OrderId == orderId).PickUpStatus);

                resultOfApprove = await Tools.OnLoadingPopup("Zatwierdzanie zamówienia...", async () => await UtilityModule.Instance.AtProductsGatheringService.ApproveOrdersByGrouped(approveOrdersDict));
            }

            RefreshCollectionView();

            // The page closes only when every order was approved and the approval returned true.
            if (orderIdsAll.Count == orderIdsToAccept.Count && resultOfApprove)
            {
                SendBackButtonPressed();
            }
        }

        #endregion

        #region OrdersInProduct CollectionView

        private void ExpandOrders_OnTapped(object sender, System.EventArgs e)
        {
            var tappedEventArgs = (TappedEventArgs)e;
            var productViewModel = (ProductViewModel)tappedEventArgs.Parameter;

            // The service flag is toggled and copied to the view model. SelectProduct resets both
            // to false when a different product is chosen.
            UtilityModule.Instance.AtProductsGatheringService.IsOrderExpanded = ViewModel.IsOrderExpanded = !UtilityModule.Instance.AtProductsGatheringService.IsOrderExpanded;
            NotifyProduct(productViewModel.Product);
        }

        private void SelectOrderInProduct_OnTapped(object sender, EventArgs e)
        {
            var tappedEventArgs = (TappedEventArgs)e;
            var orderInProductViewModel = (OrderInProductViewModel)tappedEventArgs.Parameter;

            // The tapped line becomes the current line, so later plus, minus and edit actions
            // apply to it.
            UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct = orderInProductViewModel.OrderInProduct;

            NotifyProduct(orderInProductViewModel.OrderInProduct.Product);
        }

        #endregion

        #region DownloadImages

        private async void DownloadImages()
        {
            if (!Config.DownloadImages)
            {
                return;
            }

            if (UtilityModule.Instance.AtProductsGatheringService.Products == null)
            {
                return;
            }

            // Only products without an image, or with an empty one, are fetched, one after
            // another, from a copy of the list, which an approval may change meanwhile. Each image
            // that is saved successfully rebuilds its row right away.
            foreach (var product in UtilityModule.Instance.AtProductsGatheringService.Products.Where(p => p.ImageSource == null || p.ImageSource.IsEmpty).ToList())
            {
                if (await ImageConverter.SaveImage(product))
                {
                    NotifyProduct(product);
                }
            }
        }

        #endregion

        #region EditProductGatherValuePopup

        private void EditGatherValue_OnClicked(object sender, EventArgs e)
        {
            // If the text cannot be parsed, nothing is applied and the popup stays open with the
            // entered text.
            int value = 0;
            try
            {
                value = int.Parse(EditProductGatherValueTextEdit.Text);
            }
            catch
            {
                return;
            }
            
            // The popup is closed before the change so that any message from ChangeGatherValue
            // appears over the page.
            EditProductGatherValuePopup.IsOpen = false;

            ChangeGatherValue(TypeOfChangingGatherValue.Edit, value);
        }

        private void CloseEditProductGatherValuePopup_OnClicked(object sender, EventArgs e)
        {
            EditProductGatherValuePopup.IsOpen = false;
        }

        #endregion

        #region GoBack

        public void GoBack()
        {
            // SendBackButtonPressed leads to OnBackButtonPressed, so this path also starts the
            // sync.
            SendBackButtonPressed();
        }

        protected override bool OnBackButtonPressed()
        {
            // The sync is started without being awaited, and navigation to the parent route
            // follows right away.
            CompleteInvokeOnSynchronization();

            App.AppShell.GoToAsync("..");

            return base.OnBackButtonPressed();
        }
        private async void CompleteInvokeOnSynchronization()
        {
            // The sync runs under a loading popup only when BaseLinker synchronisation is turned
            // on in the config.
            if (Config.SynchronizeBaseLinker)
            {
                await Tools.OnLoadingPopup("Synchronizacja...", async () =>
                {
                    await UtilityModule.Instance.BaseLinkerGatherSynchronizeService.InvokeOnTimerActions();
                });
            }
        }
        #endregion

        #endregion
    }
}
