/*
 * Each time the page appears, it gathers the pick-up views of every stored profile into one flat
 * list, keeps that list on the shared utility module and shows one card view model per view, or
 * the hint when there are none. Tapping a card passes its view model to the navigation step, which
 * picks the orders or products page by the view's list type and passes the view id as a query
 * parameter.
 */
#nullable enable
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JallaNor.Modules;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using JallaNor.Model.ProfileModels;
using MvvmHelpers;

namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickUpViewsListPage : BasePage<PickUpViewsListPageModel>
    {
        private static UtilityModule UtilityModule => UtilityModule.Instance;

        public PickUpViewsListPage() : base(new PickUpViewsListPageModel())
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var profiles = UtilityModule.SqLiteService.GetAllProfiles();
            // Rebuilt on every appearance, so profile changes made elsewhere show up when the user
            // returns.
            UtilityModule.PickUpViewList = profiles.SelectMany(profile => profile.PickUpViews).ToList();

            ViewModel.PickUpViewModels =
                new ObservableRangeCollection<PickUpViewViewModel>(UtilityModule.PickUpViewList.ConvertAll(
                    pickUpView => new PickUpViewViewModel(pickUpView)));

            // The two flags are always opposite, so exactly one of the hint and the card list is
            // visible.
            ViewModel.IsErrorVisible = ViewModel.PickUpViewModels.Count == 0;
            ViewModel.IsCollectionViewVisible = !ViewModel.IsErrorVisible;
        }

        private void TapGestureRecognizer_OnTapped(object? sender, EventArgs e)
        {
            // The parameter is the card's own view model, bound as the gesture's command
            // parameter.
            OpenPickupView((PickUpViewViewModel)((TappedEventArgs)e).Parameter);
        }

        private static async void OpenPickupView(PickUpViewViewModel pickUpViewViewModel)
        {
            var uriString = string.Empty;
            if (pickUpViewViewModel.PickUpView.ListType == PickUpListType.AtOrders)
            {
                uriString = $"/{nameof(OrdersPage)}?pick_up_view_id={pickUpViewViewModel.PickUpView.Id}";
            }

            if (pickUpViewViewModel.PickUpView.ListType == PickUpListType.AtPositions)
            {
                uriString = $"/{nameof(ProductsPage)}?pick_up_view_id={pickUpViewViewModel.PickUpView.Id}";
            }

            // A list type other than the two handled ones leaves the string empty, and the tap
            // does nothing.
            if (string.IsNullOrEmpty(uriString))
            {
                return;
            }

            await Shell.Current.GoToAsync(uriString);
        }
    }
}
