/*
 * Sets up the app's Shell navigation and its menu actions. The constructor ties each XAML-named
 * ShellContent slot to a page type: its route is the page's class name and it is added to
 * ShellContents. The three menu pages get an instance up front, and the other four get a route with
 * null Content, registered as a global route too (a menu page's name as both would make Shell's
 * routes ambiguous). GetShellContent and GetPage find slots by that
 * route. Logout asks for confirmation, then clears the login and jumps to LoginPage. It runs from
 * the menu item and from Back on the main pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaNor.Model.WebService.Model;
using TalveDex.Models;
using TalveDex.Modules;
using TalveDex.MVVM.Pages;
using TalveDex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Filled in constructor order by SetShellContent and searched by Route.
        /// </summary>
        public List<ShellContent> ShellContents { get; set; } = new List<ShellContent>();

        public AppShell()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which assigns these named fields; before it they
            // are null and setting Route throws.
            SetShellContent(ref PickUpViewsListPageShellContent, new PickUpViewsListPage());
            SetShellContent(ref ProfilesSettingsPageShellContent, new ProfilesSettingsPage());
            SetShellContent(ref OperatorSettingsPageShellContent, new OperatorSettingsPage());
            
            // The type argument is explicit because no page is passed, so Content is null and
            // GetPage returns null for these types.
            SetShellContent<ProfilePage>(ref ProfilePageShellContent);
            SetShellContent<OrdersPage>(ref OrdersPageShellContent);
            SetShellContent<OrderProductsPage>(ref OrderProductsPageShellContent);
            SetShellContent<ProductsPage>(ref ProductsPageShellContent);
        }
        
        public T GetPage<T>() where T : Page
        {
            return GetShellContent<T>()?.Content as T;
        }

        public ShellContent GetShellContent<T>() where T : Page
        {
            // Returns null when no slot has the type's name as its route.
            return ShellContents.FirstOrDefault(c => c.Route == typeof(T).Name);
        }

        /// <summary>
        /// Ustawienie Shell Item
        /// </summary>
        private void SetShellContent<T>(ref ShellContent shellContent, T page = null) where T : Page
        {
            shellContent.Route = typeof(T).Name;
            shellContent.Content = page;

            ShellContents.Add(shellContent);
            if (page == null) Routing.RegisterRoute(typeof(T).Name, typeof(T));
        }

        private async void Logout()
        {
            var result = await DisplayAlert("Wyloguj", "Czy na pewno chcesz się wylogować?", "Tak", "Nie");

            if (!result)
                return;
            
            LoginModule.Instance.Logout();

            // The "//" prefix makes this an absolute route, which replaces the navigation stack so
            // Back cannot return to the menu pages.
            await GoToAsync("//LoginPage");
        }

        protected override bool OnBackButtonPressed()
        {
            // Blokuj cofnięcie do loginu
            if (CurrentPage is OperatorSettingsPage || 
                CurrentPage is ProfilesSettingsPage ||
                CurrentPage is PickUpViewsListPage)
            {
                Logout();
                // Returns true at once because Logout is not awaited, so the page stays put if the
                // user answers "Nie".
                return true;
            }
            
            return base.OnBackButtonPressed();
        }

        private void Logout_OnClicked(object sender, EventArgs e)
        {
            Logout();
        }

        private async void AboutUs_OnClicked(object sender, EventArgs e)
        {
            await DisplayAlert("O aplikacji", "Aplikacja do synchronizacji zamówień z BaseLinker.\n\nAutor: PRIDAREX", "Ok");
        }
        
        private async void UpdateConfiguration_OnClicked(object sender, EventArgs e)
        {
            RespSettingResult config = await Tools.OnLoadingPopup("Synchronizacja ustawień...", async () =>
            {
                return await JallaNor.Model.WebService.FunctionApi.GetOperatorSettings(Config.LoginToken, Config.Guid);
            });

            // Settings are saved only when the fetch returned a result that reports success.
            if (config != null && config.RespWb.Success)
            {
                await Tools.OnLoadingPopup("Synchronizacja ustawień...", async () =>
                {
                    return await LoginPage.SaveSettingsOnDevice(config.RespSettings);
                });
            }
        }
    }
}
