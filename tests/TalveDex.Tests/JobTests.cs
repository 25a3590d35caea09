/*
 * Drives the app end to end: each test works pages, view models and event handlers the way a user
 * would, then waits for the alert, page, database row or BaseLinker data the step should produce.
 * OpenLoginPage and OpenView bring the app to a known page first. OpenView stores the operator
 * settings before opening the list, so the list has views to tap. Order, Status and Attributes
 * read the in-memory BaseLinker data under its lock, the same lock the tests take while adding
 * orders. Several tests change static Config and FunctionApi values and put the API address back
 * in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.XamarinForms.Editors;
using JallaNor.Model.ProfileModels;
using JallaNor.Model.WebService;
using JallaNor.Modules;
using Newtonsoft.Json.Linq;
using TalveDex.Models;
using TalveDex.Modules;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;
using TalveDex.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TalveDex.Tests
{
    /// <summary>One test a job of JOBS.md, run through the started app.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the device is started and its alerts
        /// cleared before each test runs.
        /// </summary>
        public JobTests()
        {
            Device.Start();
            Device.ClearAlerts();
        }

        /// <summary>
        /// Goes to the absolute Shell route and returns the page once it is shown, so tests can
        /// reach its ViewModel directly.
        /// </summary>
        private static LoginPage OpenLoginPage()
        {
            Device.GoTo("//LoginPage");
            return Device.WaitForPage<LoginPage>();
        }

        /// <summary>The operator's settings from the web API, stored as the menu item stores them.</summary>
        internal static Profile LoadDemoSettings()
        {
            // The task is blocked on with Result so the helper stays synchronous.
            var settings = FunctionApi.GetOperatorSettings("token", Config.Guid).Result;
            Assert.True(LoginPage.SaveSettingsOnDevice(settings.RespSettings).Result);
            // Single fails the test unless saving left exactly one profile, so a duplicate or
            // missing profile shows up here.
            return UtilityModule.Instance.SqLiteService.GetAllProfiles().Single();
        }

        /// <summary>
        /// T is the page type expected after the tap; the call fails if a different page appears.
        /// </summary>
        private static T OpenView<T>(string viewName) where T : Page
        {
            // The settings are stored first because the list shows the views of the stored
            // profile.
            LoadDemoSettings();
            Device.GoTo("//PickUpViewsListPage");
            // Popping to the root without animation removes pages an earlier test may have left
            // above the list.
            Device.Await(() => Shell.Current.Navigation.PopToRootAsync(false));
            var list = Device.WaitForPage<PickUpViewsListPage>();
            // The list fills after it appears, so the named view is waited for before First picks
            // it; First cannot throw once this wait has passed.
            Device.WaitFor(() => list.ViewModel.PickUpViewModels.Any(v => v.PickUpName == viewName), "the views");
            var view = Device.Run(() => list.ViewModel.PickUpViewModels.First(v => v.PickUpName == viewName));
            // The tap handler is called by name with a null sender and TappedEventArgs whose
            // parameter is the view model, as a real tap on that row would pass it.
            Device.Invoke(list, "TapGestureRecognizer_OnTapped", null, new TappedEventArgs(view));
            var page = Device.WaitForPage<T>();
            // The page is returned only once the popup stack is empty, so callers never read a
            // list that is still loading.
            Device.WaitFor(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0, "the download");
            return page;
        }

        [Fact]
        public void Job01_StartShowsTheLoginPageWithTheDatabaseReady()
        {
            // The main page must be the Shell itself, and both services must exist before any page
            // is used.
            Assert.IsType<AppShell>(Device.Run(() => Application.Current.MainPage));
            Assert.NotNull(UtilityModule.Instance.SqLiteService);
            Assert.NotNull(UtilityModule.Instance.Settings);
            OpenLoginPage();
        }

        [Fact]
        public void Job02_LoginWithEmailAndPasswordMeetsTheRefusedLicence()
        {
            var page = OpenLoginPage();
            // With both fields left empty, the command must raise the validation alert.
            Device.Run(() => page.ViewModel.LoginCommand.Execute(null));
            Device.WaitForAlert("Należy uzupełnić email i hasło");

            // Both credentials are set and the command runs again in one call; the expected alert
            // is the licence refusal, not a completed login.
            Device.Run(() =>
            {
                page.ViewModel.EmailValue = "jan@sklep.pl";
                page.ViewModel.PasswordValue = "haslo";
                page.ViewModel.LoginCommand.Execute(null);
            });
            Device.WaitForAlert("Brak ważnej licencji");
        }

        [Fact]
        public void Job03_LoginWithAScannedCode()
        {
            var page = OpenLoginPage();
            // A code of one space must be refused as bad login data, while a non-blank code gets
            // as far as the licence check.
            Device.Run(() => page.ServeScanResult(ScanType.QrCode, " "));
            Device.WaitForAlert("Błędne dane logowania");
            Device.Run(() => page.ServeScanResult(ScanType.QrCode, "KOD-OPERATORA"));
            Device.WaitForAlert("Brak ważnej licencji");
        }

        [Fact]
        public void Job04_OfflineLoginWithTheStoredTokenAfterTheCrashReport()
        {
            // The crash report is a file in the personal documents folder; the test waits for it
            // and later expects it to be gone.
            var crashLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Fatal.log");
            // An exception thrown on the UI loop stands in for a scanner crash, so the app writes
            // Fatal.log.
            Xamarin.Forms.Platform.Android.UiLoop.Invoke(() => throw new InvalidOperationException("Awaria skanera"));
            Device.WaitFor(() => File.Exists(crashLog), "the crash report written");
            // A stored token valid for ten more days is what the offline login falls back on.
            LoginModule.Instance.Login("stored-token", DateTime.Now.AddDays(10), true, true);
            // With the API aimed at a local port where the request fails, the online login must
            // fail and the stored token must be used.
            FunctionApi.ApiAddress = "http://127.0.0.1:1";
            try
            {
                // A fresh LoginPage is pushed modally; it shows the crash report first, then the
                // connection error.
                Device.Run(() => { Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage()); });
                Device.WaitForAlert("Crash Report | System.InvalidOperationException: Awaria skanera");
                // The report dialog is closed with the button named in Answer; only then does the
                // connection alert follow.
                Device.Run(() => Xamarin.Forms.Platform.Android.Dialogs.Answer("Zamknij"));
                Device.WaitForAlert("Wystąpił błąd nawiązania połączenia z serwerem");
                // The list page proves that the offline login went through. The missing file
                // proves the report was removed once shown.
                Device.WaitForPage<PickUpViewsListPage>();
                Assert.False(File.Exists(crashLog));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests get the real API address back
                // and no leftover modal page.
                FunctionApi.ApiAddress = Device.OperatorApiAddress;
                Device.Run(() => { Application.Current.MainPage.Navigation.PopModalAsync(); });
            }
        }

        [Fact]
        public void OfflineLoginIsRefusedWhenTheLastSyncIsOlderThanThreeDays()
        {
            OpenLoginPage();
            // The token is still valid, but the last sync is set four days back, past the
            // three-day limit in the test name.
            LoginModule.Instance.Login("stored-token", DateTime.Now.AddDays(10), true);
            Config.LoginSynchroDate = DateTime.Now.AddDays(-4);
            FunctionApi.ApiAddress = "http://127.0.0.1:1";
            try
            {
                Device.Run(() => { Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage()); });
                Device.WaitForAlert("Wystąpił błąd nawiązania połączenia z serwerem");
                // The short pause gives any late navigation time to happen, so the check below
                // would catch a login that went through after the alert.
                System.Threading.Thread.Sleep(300);
                Assert.IsType<LoginPage>(Device.Shown);
            }
            finally
            {
                FunctionApi.ApiAddress = Device.OperatorApiAddress;
                Device.Run(() => { Application.Current.MainPage.Navigation.PopModalAsync(); });
            }
        }

        [Fact]
        public void Job05_CopyTheDeviceId()
        {
            var page = OpenLoginPage();
            Device.Run(() => page.ViewModel.CopyGuidCommand.Execute(null));
            Device.WaitForAlert("Skopiowano Guid urządzenia do schowka");
            // The clipboard is polled until it holds the GUID the Android DeviceGuid reports,
            // since the copy can land after the alert.
            Device.WaitFor(() => Clipboard.GetTextAsync().Result == new TalveDex.Droid.Models.DeviceGuid().GetGuid(), "the id in the clipboard");
        }

        [Fact]
        public void Job06_MenuUpdatesTheConfiguration()
        {
            // Every profile is deleted, each delete waited on, so any profile found afterwards was
            // written by the menu update.
            UtilityModule.Instance.SqLiteService.GetAllProfiles().ForEach(p => UtilityModule.Instance.SqLiteService.DeleteProfile(p).Wait());
            // OtgScan starts false, so the later assertion shows the update turned it on.
            Config.OtgScan = false;
            LoginModule.Instance.Login("token", DateTime.Now.AddDays(1), false, true);
            // The menu handler is invoked by name on the Shell, with the token logged in just
            // above available to it.
            Device.Invoke(App.AppShell, "UpdateConfiguration_OnClicked", null, EventArgs.Empty);
            // The update is done once a stored profile has two pick-up views; the OTG values are
            // checked only after that.
            Device.WaitFor(() => UtilityModule.Instance.SqLiteService.GetAllProfiles().Any(p => p.PickUpViews.Count == 2), "the profiles");
            Assert.True(Config.OtgScan);
            Assert.Equal("#", Config.OtgPreffix);
        }

        [Fact]
        public void Job07_AboutAndLogout()
        {
            Device.Invoke(App.AppShell, "AboutUs_OnClicked", null, EventArgs.Empty);
            Device.WaitForAlert("O aplikacji");

            // A login plus a move to the list leaves a page behind the login for the logout to
            // leave.
            LoginModule.Instance.Login("token", DateTime.Now.AddDays(1), true, true);
            Device.GoTo("//PickUpViewsListPage");
            Device.WaitFor(() => !(Device.Shown is LoginPage), "a page behind the login");
            // The answer is queued before the click, so the logout confirmation is answered at
            // once.
            Xamarin.Forms.Platform.Android.Dialogs.Answers.Enqueue("Tak");
            Device.Invoke(App.AppShell, "Logout_OnClicked", null, EventArgs.Empty);
            Device.WaitForPage<LoginPage>();
            // Logout must clear the token in both places: an empty string in Config and null in
            // the module.
            Assert.Equal("", Config.LoginToken);
            Assert.Null(LoginModule.Instance.Token);
        }

        [Fact]
        public void Job08_OperatorSettingsGoStraightToConfig()
        {
            // The page is built directly rather than navigated to; the assertions read Config
            // immediately after the setters, with no save step in between.
            var page = Device.Run(() => new OperatorSettingsPage());
            Device.Run(() => { page.ViewModel.OtgSuffix = "$"; page.ViewModel.CameraScan = true; });
            Assert.Equal("$", Config.OtgSuffix);
            Assert.True(Config.CameraScan);
            Assert.True(UtilityModule.Instance.Settings.CameraScan);
        }

        [Fact]
        public void Job09And10_CreateAProfileAndAddAPickUpViewToIt()
        {
            Device.GoTo("//ProfilesSettingsPage");
            var settings = Device.WaitForPage<ProfilesSettingsPage>();
            Device.Run(() =>
            {
                settings.AddProfile();
                settings.FindByName<TextEdit>("NewProfileNameTextEdit").Text = "Drugi sklep";
                settings.FindByName<TextEdit>("NewProfileApiTextEdit").Text = Device.BaseLinker.ConnectorUrl;
                // A wrong token must be refused with the authorisation alert before any profile
                // page opens.
                settings.FindByName<TextEdit>("NewProfileTokenTextEdit").Text = "zly-token";
            });
            Device.Invoke(settings, "CreateProfile_OnClicked", null, EventArgs.Empty);
            Device.WaitForAlert("Błędne dane autoryzacji");

            // Only the token changes; the same handler then opens the new profile's page.
            Device.Run(() => settings.FindByName<TextEdit>("NewProfileTokenTextEdit").Text = "demo-token");
            Device.Invoke(settings, "CreateProfile_OnClicked", null, EventArgs.Empty);
            var page = Device.WaitForPage<ProfilePage>();
            Assert.Equal("Drugi sklep", Device.Run(() => page.ViewModel.ProfileName));
            // The chained assignment sets both separators to the same "|".
            Device.Run(() => page.ViewModel.ProfileStatusSeparator = page.ViewModel.ProfileLocationInfoSeparator = "|");

            Device.Run(() => page.CreatePickUpView());
            Device.WaitFor(() => page.FindByName<DevExpress.XamarinForms.Popup.DXPopup>("PickUpViewPopup").IsOpen, "the view popup");
            Device.Run(() =>
            {
                page.FindByName<TextEdit>("PickUpViewNameTextEdit").Text = "Kompletowanie B";
                // List type, status type and both statuses are chosen on the popup's editors, as a
                // user would pick them.
                page.FindByName<ComboBoxEdit>("PickUpViewListTypeComboBoxEdit").SelectedItem = PickUpListType.AtPositions;
                page.FindByName<ComboBoxEdit>("PickUpViewStatusTypeComboBoxEdit").SelectedItem = PickUpStatusType.Grouped;
                var present = page.FindByName<ComboBoxEdit>("PickUpViewPresentStatusComboBoxEdit");
                var target = page.FindByName<ComboBoxEdit>("PickUpViewTargetStatusComboBoxEdit");
                // The present-status choices must be exactly these two BaseLinker status names, in
                // this order; indexes 0 and 1 below depend on it.
                Assert.Equal(new[] { "Kompletowanie", "Spakowane" }, ((System.Collections.IEnumerable)present.ItemsSource).Cast<JallaNor.Model.BaseLinker.ResponseBaselinkerOrderStatusGetListStatus>().Select(s => s.name));
                present.SelectedIndex = 0;
                target.SelectedIndex = 1;
            });
            // Unlike the other handler calls here, the accept handler gets its button as the
            // sender.
            Device.Invoke(page, "AcceptPickUpViewPopup_Clicked", page.FindByName<SimpleButton>("PickUpViewAcceptButton"), EventArgs.Empty);
            // The popup is accepted only when the view, with its status type and target status, is
            // found in the stored profile.
            Device.WaitFor(() => UtilityModule.Instance.SqLiteService.FindProfile(page.Profile.Id).PickUpViews
                .Any(v => v.Name == "Kompletowanie B" && v.StatusType == PickUpStatusType.Grouped && v.Status.Target == "Spakowane"), "the saved view");

            // Each opening of the saved profile, as a tap on the list does, saves it once from every
            // edit field; those saves must not lose its views (more views make the saves overlap).
            // An empty save is written after the ones started before it.
            var saved = UtilityModule.Instance.SqLiteService.FindProfile(page.Profile.Id);
            // One hundred views are added to the one saved above, giving the 101 counted in the
            // loop.
            saved.PickUpViews.AddRange(Enumerable.Range(1, 100).Select(n => new PickUpView { Name = "Widok " + n, StatusType = PickUpStatusType.Standard, ListType = PickUpListType.AtOrders, Status = new PickUpStatus() }));
            UtilityModule.Instance.SqLiteService.SaveProfile(saved).Wait();
            for (var i = 0; i < 10; i++)
            {
                // The relative route with profile_id opens a new page instance each round; waiting
                // until it differs from the previous page makes sure the new one is read.
                Device.GoTo($"/ProfilePage?profile_id={saved.Id}");
                Device.WaitFor(() => Device.Shown != page, "the profile page again");
                page = (ProfilePage)Device.Shown;
                UtilityModule.Instance.SqLiteService.SaveProfiles(new Profile[0]).Wait();
                // After each opening the stored profile must still hold all 101 views.
                Assert.Equal(101, UtilityModule.Instance.SqLiteService.FindProfile(saved.Id).PickUpViews.Count);
            }
        }

        [Fact]
        public void Job11And12_ListOfViewsOpensTheOrdersWhichOpenAnOrderByItsPackageNumber()
        {
            var page = OpenView<OrdersPage>("Nowe zamówienia");
            Device.WaitFor(() => page.ViewModel.OrderViewModels.Any(o => o.OrderId == "5002"), "the orders");
            // Order 5004 is not part of this view and must not be listed.
            Assert.DoesNotContain(Device.Run(() => page.ViewModel.OrderViewModels.ToList()), o => o.OrderId == "5004");

            // A Code128 scan of a package number must open that order's products page, titled with
            // the order id.
            Device.Run(() => page.ServeScanResult(ScanType.Code128, "PP123456"));
            var order = Device.WaitForPage<OrderProductsPage>();
            Assert.Equal("5002", Device.Run(() => order.ViewModel.Title));
        }

        [Fact]
        public void Job13_PickAnOrderSyncTheCountAndApproveIt()
        {
            // Synchronisation is switched on so picked counts reach the BaseLinker data.
            Config.SynchronizeBaseLinker = true;
            // The data is locked while it is changed because the read helpers below lock the same
            // object.
            lock (Device.BaseLinker.Data)
            {
                Device.BaseLinker.Data["inventories"]["2001"]["17"] = new JObject { ["images"] = new JObject { ["1"] = Device.BaseLinker.BaseAddress + "/images/brak.png" } };
                // Both lines of order 5006 share this prefix (product 17, quantity 1) and differ
                // only in order_product_id and attributes; the second attributes hold "+" and "&".
                var line = "{product_id:'17',storage_id:'2001',name:'Kubek',ean:'5901234123518',location:'A|1|Dół',quantity:1,";
                ((JArray)Device.BaseLinker.Data["orders"]).Add(JObject.Parse("{order_id:5006,date_add:1766497000,confirmed:true,order_status_id:1001,products:[" +
                    line + "order_product_id:7009,attributes:''}," + line + "order_product_id:7010,attributes:'Zestaw: 2+1 & gratis'}]}"));
            }
            var orders = OpenView<OrdersPage>("Nowe zamówienia");
            Device.WaitFor(() => orders.ViewModel.OrderViewModels.Any(o => o.OrderId == "5001"), "the orders");
            // Order 5001 is opened by route after the list has loaded it.
            Device.GoTo("/OrderProductsPage?order_id=5001");
            var page = Device.WaitForPage<OrderProductsPage>();
            Device.Run(() => page.ServeScanResult(ScanType.Ean13, "5901234123457"));
            Device.Run(() => page.GoBack());
            Device.WaitFor(() => Attributes("5001", "7001").Contains("BL_Skaner_Zebrano: 1"), "the synced count");

            // Two lines of one product: the second scan counts the open line; a text location stays
            // text; a failed image download is no success; the attributes reach BaseLinker whole.
            Device.GoTo("/OrderProductsPage?order_id=5006");
            page = Device.WaitForPage<OrderProductsPage>();
            // Both scans of the same EAN run in one call; with quantity 1 per line, each line must
            // end fully gathered.
            Device.Run(() => { page.ServeScanResult(ScanType.Ean13, "5901234123518"); page.ServeScanResult(ScanType.Ean13, "5901234123518"); });
            var lines = UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder.Products;
            Assert.All(lines, l => Assert.True(l.FullyGathered));
            Assert.True(Device.Run(() => page.ViewModel.OrderProductViewModels.All(r => r.IsLocationInformationString)));
            // Two distinct products among the rows show that the two lines were not merged into
            // one row.
            Assert.Equal(2, Device.Run(() => page.ViewModel.OrderProductViewModels.Select(r => r.Product).Distinct().Count()));
            Assert.False(ImageConverter.SaveImage(lines[0]).Result);
            Device.Run(() => page.GoBack());
            // The expected value puts the scanned count first, then the line's own attributes,
            // joined by ", ".
            Device.WaitFor(() => Attributes("5006", "7010") == "BL_Skaner_Zebrano: 1, Zestaw: 2+1 & gratis", "the synced attributes");

            Device.GoTo("/OrderProductsPage?order_id=5001");
            page = Device.WaitForPage<OrderProductsPage>();
            Device.Run(() =>
            {
                page.ServeScanResult(ScanType.Ean13, "5901234123457");
                page.ServeScanResult(ScanType.Ean13, "5901234123464");
                // Two more scans, then approval; the order must move to status 1002.
                page.ApproveOrder();
            });
            Device.WaitFor(() => Status("5001") == "1002", "the approved order");
        }

        [Fact]
        public void Job14_ProductsOfAGroupedViewArePickedAndApproved()
        {
            // Three orders with status 1004 are added: 5007 and 5008 for product 14 with
            // quantities 1 and 2, and 5009 for product 12, all with the same EAN. Doubled braces
            // give literal JSON braces, and "{id}1" makes ids such as 50071.
            lock (Device.BaseLinker.Data)
                foreach (var (id, productId, quantity) in new[] { (5007, 14, 1), (5008, 14, 2), (5009, 12, 1) })
                    ((JArray)Device.BaseLinker.Data["orders"]).Add(JObject.Parse($"{{order_id:{id},date_add:{1766400000 + id},confirmed:true,order_status_id:1004,products:[" +
                        $"{{order_product_id:{id}1,product_id:'{productId}',storage_id:'2001',name:'Miska',ean:'5901234123488',location:'',attributes:'',quantity:{quantity}}}]}}"));
            var page = OpenView<ProductsPage>("Kompletowanie");
            Device.WaitFor(() => page.ViewModel.ProductViewModels.Count == 5, "the products of orders 5004, 5005 and 5007 to 5009");
            // Each scan runs in its own call, one after another.
            void Scan(params string[] eans) { foreach (var ean in eans) Device.Run(() => page.ServeScanResult(ScanType.Ean13, ean)); }
            Scan("5901234123488", "5901234123488", "5901234123501");
            // The bowl's lines tie at one gathered when it is tapped again: the open one becomes current.
            var bowl = Device.Run(() => page.ViewModel.ProductViewModels.Single(p => p.Product.ProductId == "14"));
            // The tap handler gets the bowl row as its parameter, as a tap on the product would
            // pass it.
            Device.Invoke(page, "Product_OnTapped", null, new TappedEventArgs(bowl));
            Assert.Equal("5008", UtilityModule.Instance.AtProductsGatheringService.CurrentOrderInProduct.OrderId);
            Scan("5901234123488", "5901234123501", "5901234123471");
            // With both bowl lines gathered, their EAN reaches the other product that has it.
            Scan("5901234123488");
            Device.WaitForAlert("Zebrano \"5005\": Talerz niebieski");
            // The approval dialog's answer is queued before ApproveOrders asks.
            Xamarin.Forms.Platform.Android.Dialogs.Answers.Enqueue("Zatwierdź");
            Device.Run(() => page.ApproveOrders());
            // All three orders must reach status 1005, while order 5004 stays at 1002.
            Device.WaitFor(() => new[] { "5005", "5008", "5009" }.All(o => Status(o) == "1005"), "orders 5005, 5008 and 5009 moved to Spakowane|B");
            Assert.Equal("1002", Status("5004"));
        }

        [Fact]
        public void Job15To18_ScannersReachThePageOnTheScreen()
        {
            OpenLoginPage();
            // The page is pushed modally and the scanner service bound to it before any scan is
            // delivered.
            var page = Device.Run(() => new ScannerPage());
            Device.Run(() => { Application.Current.MainPage.Navigation.PushModalAsync(page); });
            try
            {
                Device.Run(() => App.ScannerService.Activate(page));
                // A simulated Zebra hardware scan must land in the page's EAN field.
                Device.Run(() => Symbol.XamarinEMDK.Barcode.Scanner.Deliver("5901234123457", Symbol.XamarinEMDK.Barcode.LabelType.Ean13));
                Device.WaitFor(() => page.ViewModel.EanResultValue == "5901234123457", "the Zebra scan");

                // The OTG codes are framed by "#" and "$". In the key stream, "OTG-41$" has a
                // suffix but no prefix, and "#OTG-42$" is fully framed, so the wait looks for
                // "OTG-42".
                Config.OtgScan = true;
                Config.OtgPreffix = "#";
                Config.OtgSuffix = "$";
                Device.Run(() =>
                {
                    foreach (var key in "OTG-41$#OTG-42$")
                        Android.App.Activity.Current.DispatchKeyEvent(new Android.Views.KeyEvent(Android.Views.KeyEventActions.Down, key));
                });
                Device.WaitFor(() => page.ViewModel.EanResultValue == "OTG-42", "the OTG scan");

                // The camera page is opened and a QR code delivered to it; its text must reach the
                // same field.
                Device.Run(() => page.ServeZXingScannerPage());
                Device.WaitFor(() => ZXing.Net.Mobile.Forms.ZXingScannerPage.Current != null, "the camera page");
                Device.Run(() => ZXing.Net.Mobile.Forms.ZXingScannerPage.Current.Deliver("CAM-7", ZXing.BarcodeFormat.QR_CODE));
                Device.WaitFor(() => page.ViewModel.EanResultValue == "CAM-7", "the camera scan");
                Assert.NotNull(Device.Run(() => new NoScannerPage()).Content);
            }
            finally
            {
                // The scanner is released and the modal page popped even if an assertion fails.
                Device.Run(() => App.ScannerService.Deactivate());
                Device.Run(() => { Application.Current.MainPage.Navigation.PopModalAsync(); });
            }

            // On an order the camera page closes after its code and the hardware scanner is back.
            var orders = OpenView<OrdersPage>("Nowe zamówienia");
            Device.WaitFor(() => orders.ViewModel.OrderViewModels.Any(o => o.OrderId == "5002"), "the orders");
            Device.GoTo("/OrderProductsPage?order_id=5002");
            var order = Device.WaitForPage<OrderProductsPage>();
            // The camera scan on an order must close the camera page and return to the order.
            Device.Run(() => order.ServeZXingScannerPage());
            Device.WaitFor(() => ZXing.Net.Mobile.Forms.ZXingScannerPage.Current != null, "the camera page");
            Device.Run(() => ZXing.Net.Mobile.Forms.ZXingScannerPage.Current.Deliver("5901234123471", ZXing.BarcodeFormat.EAN_13));
            Device.WaitFor(() => Device.Shown == order, "the camera page closed");
            Device.Run(() => Symbol.XamarinEMDK.Barcode.Scanner.Deliver("5901234123471", Symbol.XamarinEMDK.Barcode.LabelType.Ean13));
            Device.WaitFor(() => UtilityModule.Instance.AtOrdersGatheringService.CurrentOrder.Products.Single(p => p.OrderProductId == "7003").GatherQuantity == 2,
                "both scans counted");
        }

        /// <summary>
        /// Finds the one order with the given id; Single throws when it is missing or duplicated.
        /// The numeric order_id is compared as a string. Callers take the lock around it.
        /// </summary>
        private static JObject Order(string orderId) =>
            ((JArray)Device.BaseLinker.Data["orders"]).Cast<JObject>().Single(o => (string)o["order_id"] == orderId);

        /// <summary>
        /// Reads an order's status id under the data lock, as a string such as "1002".
        /// </summary>
        private static string Status(string orderId) { lock (Device.BaseLinker.Data) return (string)Order(orderId)["order_status_id"]; }

        /// <summary>
        /// Returns the attributes string of one line of an order, read under the data lock.
        /// </summary>
        private static string Attributes(string orderId, string orderProductId)
        {
            lock (Device.BaseLinker.Data)
                return (string)Order(orderId)["products"].Single(p => (string)p["order_product_id"] == orderProductId)["attributes"];
        }
    }
}
