/*
 * Manages a profile's picking views through a popup form shown over the page's settings. Opening
 * the popup first loads order statuses for the profile's API link and token into StatusesFromApi,
 * and aborts if that fails or returns none. Choosing a status type then fills the present and
 * target pickers with those statuses or with name groups cut by the profile's status separator.
 * The accept button's CommandParameter carries the mode: null adds a new view to the page model's
 * collection, and a view model edits that view in place. Each view card's tap handlers open the
 * popup for editing or remove the card after confirmation.
 */
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using TalveDex.Models;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : BasePage<ProfilePageModel>
    {
        /// <summary>
        /// GetGroupedStatuses reads its StatusSeparator, the popup reads its API link and token
        /// when no view is being edited, and each newly created view gets it as its Profile.
        /// </summary>
        public Profile Profile { get; set; }
        public ProfileViewModel ProfileViewModel { get; set; }
        /// <summary>
        /// Holds the last status list fetched by OpenModifyPickUpViewPopup, and the status-type
        /// SelectionChanged handler reads it. It is replaced only when a fetch returns at least one
        /// status.
        /// </summary>
        List<ResponseBaselinkerOrderStatusGetListStatus> StatusesFromApi { get; set; }

        public ProfilePage() : base(new ProfilePageModel())
        {
            InitializeComponent();
            // This handler is the only code here that sets ItemsSource on the present and target
            // pickers. Every change of status type clears both selections, so a status picked
            // under one type never survives a switch to the other.
            PickUpViewStatusTypeComboBoxEdit.SelectionChanged += (s, e) =>
           {
                       var comboBoxEdit = (DevExpress.XamarinForms.Editors.ComboBoxEdit)s;
                       // A cleared type disables both status pickers, so the form cannot hold a
                       // status without a type.
                       if (comboBoxEdit.SelectedItem == null)
                       {
                           PickUpViewPresentStatusComboBoxEdit.IsEnabled = false;
                           PickUpViewTargetStatusComboBoxEdit.IsEnabled = false;
                           PickUpViewPresentStatusComboBoxEdit.SelectedItem = null;
                           PickUpViewTargetStatusComboBoxEdit.SelectedItem = null;
                       }
                       else
                       {
                           // A Standard type shows the raw API statuses. Any other type shows the
                           // groups built from the current separator.
                           var statusesToDisplay = (PickUpStatusType)comboBoxEdit.SelectedItem == PickUpStatusType.Standard ? StatusesFromApi : GetGroupedStatuses(StatusesFromApi);
                           PickUpViewPresentStatusComboBoxEdit.ItemsSource = statusesToDisplay;
                           PickUpViewTargetStatusComboBoxEdit.ItemsSource = statusesToDisplay;
                           PickUpViewPresentStatusComboBoxEdit.SelectedItem = null;
                           PickUpViewTargetStatusComboBoxEdit.SelectedItem = null;
                           PickUpViewPresentStatusComboBoxEdit.IsEnabled = true;
                           PickUpViewTargetStatusComboBoxEdit.IsEnabled = true;
                       }

            };
        }

        /// <summary>
        /// Builds one entry per distinct prefix before the separator. For example, with separator
        /// "-", names "A-1", "A-2", "B" and "-C" give the single group "A". "B" has no separator,
        /// and "-C" leaves only one part once empty entries are removed, so both are left out. The
        /// new entries carry only a name, and an empty or null separator gives an empty list.
        /// </summary>
        private List<ResponseBaselinkerOrderStatusGetListStatus> GetGroupedStatuses(List<ResponseBaselinkerOrderStatusGetListStatus> statuses)
        {
            List<ResponseBaselinkerOrderStatusGetListStatus> groupedStatuses = new List<ResponseBaselinkerOrderStatusGetListStatus>();
            if (String.IsNullOrEmpty(Profile.StatusSeparator))
            {
                return groupedStatuses;
            }

            foreach (var status in statuses)
            {
                var parts = status.name.Split(new[] { Profile.StatusSeparator }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    var newStatus = parts[0];
                    // Linear duplicate check by name keeps the first occurrence's order.
                    if (!groupedStatuses.Any(s => s.name == newStatus))
                    {
                        groupedStatuses.Add(new ResponseBaselinkerOrderStatusGetListStatus { name = newStatus });
                    }
                }
            }

            groupedStatuses = groupedStatuses.Distinct().ToList();
            return groupedStatuses;
        }

        /// <summary>
        /// Points the profile view model at this Profile before writing it to the SQLite store.
        /// </summary>
        public void SaveProfile()
        {
            ProfileViewModel.Profile = Profile;
            UtilityModule.Instance.SqLiteService.SaveProfile(Profile);
        }

        public void CreatePickUpView()
        {
            OpenModifyPickUpViewPopup();
        }

        private void AcceptPickUpViewPopup_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checks the fields in form order and throws on the first missing one. The catch
                // shows that message and leaves the popup open.
                if (String.IsNullOrWhiteSpace(PickUpViewNameTextEdit.Text))
                {
                    throw new Exception("Należy wprowadzić nazwę widoku");
                }

                if (PickUpViewListTypeComboBoxEdit.SelectedItem == null)
                {
                    throw new Exception("Należy wybrać typ listy");
                }

                if (PickUpViewStatusTypeComboBoxEdit.SelectedItem == null)
                {
                    throw new Exception("Należy wybrać typ statusu");
                }

                if (PickUpViewPresentStatusComboBoxEdit.SelectedItem == null)
                {
                    throw new Exception("Należy wybrać status obecny");
                }

                if (PickUpViewTargetStatusComboBoxEdit.SelectedItem == null)
                {
                    throw new Exception("Należy wybrać status do zatwierdzenia");
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("", ex.Message, "Ok");
                return;
            }

            // The accept button's CommandParameter is null in create mode and the edited view
            // model in edit mode, as set by OpenModifyPickUpViewPopup.
            var pickUpViewViewModel = (PickUpViewViewModel)((DevExpress.XamarinForms.Editors.SimpleButton)sender).CommandParameter;
            var presentStatus = ((ResponseBaselinkerOrderStatusGetListStatus)PickUpViewPresentStatusComboBoxEdit.SelectedItem);
            var targetStatus = ((ResponseBaselinkerOrderStatusGetListStatus)PickUpViewTargetStatusComboBoxEdit.SelectedItem);
            if (pickUpViewViewModel == null)
            {
                // For grouped statuses the selected items come from GetGroupedStatuses and carry
                // no id. PresentId and TargetId then hold the id type's default, and only the
                // names identify the group.
                var newPickUpView = new PickUpView
                {
                    Profile = Profile,
                    Name = PickUpViewNameTextEdit.Text,
                    StatusType = (PickUpStatusType)PickUpViewStatusTypeComboBoxEdit.SelectedValue,
                    ListType = (PickUpListType)PickUpViewListTypeComboBoxEdit.SelectedValue,
                    Status = new PickUpStatus
                    {
                        Present = presentStatus.name,
                        PresentId = presentStatus.id,
                        Target = targetStatus.name,
                        TargetId = targetStatus.id,
                    },
                };
                ViewModel.ProfilePickUpViewViewModels.Add(new PickUpViewViewModel(newPickUpView));
            }
            else
            {
                pickUpViewViewModel.PickUpView.Name = PickUpViewNameTextEdit.Text;
                pickUpViewViewModel.PickUpView.StatusType = (PickUpStatusType)PickUpViewStatusTypeComboBoxEdit.SelectedValue;
                pickUpViewViewModel.PickUpView.ListType = (PickUpListType)PickUpViewListTypeComboBoxEdit.SelectedValue;
                pickUpViewViewModel.PickUpView.Status = new PickUpStatus
                {
                    Present = presentStatus.name,
                    PresentId = presentStatus.id,
                    Target = targetStatus.name,
                    TargetId = targetStatus.id,
                };

                // After the in-place edit, rebuilds every card from Profile.PickUpViews and
                // replaces the bound collection's contents so the list shows the new values.
                var pickUpViewViewModels = Profile.PickUpViews.ConvertAll(p => new PickUpViewViewModel(p));
                ViewModel.ProfilePickUpViewViewModels.ReplaceRange(pickUpViewViewModels);
            }

            PickUpViewPopup.IsOpen = false;
        }

        private void ClosePickUpViewPopup_Clicked(object sender, EventArgs e)
        {
            PickUpViewPopup.IsOpen = false;
        }

        /// <summary>
        /// Optional argument selects the mode: null opens an empty create form, otherwise the form
        /// is filled from that view. The edited view's own profile supplies the API credentials,
        /// falling back to the page's Profile.
        /// </summary>
        private async void OpenModifyPickUpViewPopup(PickUpViewViewModel pickUpViewViewModel = null)
        {
            try
            {
                // Fetches behind a loading popup. Empty, null or failing results show an alert and
                // return before the popup opens, leaving the form untouched.
                var statuses =
                    await Tools.OnLoadingPopup("Pobieranie statusów",
                        async () =>
                            await BaseLinkerModule.GetOrderStatusList((pickUpViewViewModel?.PickUpView.Profile ?? Profile).ApiLink, (pickUpViewViewModel?.PickUpView.Profile ?? Profile).ApiToken));
                if (statuses == null || statuses.Count == 0)
                {
                    DisplayAlert("", "Brak statusów", "Ok");
                    return;
                }
                else
                {
                    StatusesFromApi = statuses;
                }
            }
            catch
            {
                DisplayAlert("", "Błąd pobierania statusów", "Ok");
                return;
            }

            PickUpViewListTypeComboBoxEdit.ItemsSource = PickUpListType.List;
            PickUpViewStatusTypeComboBoxEdit.ItemsSource = PickUpStatusType.List;
            // ValueToShow is the member the list-type and status-type picker items show. The
            // status pickers show each API status's name.
            PickUpViewListTypeComboBoxEdit.DisplayMember = PickUpViewStatusTypeComboBoxEdit.DisplayMember = "ValueToShow";
            PickUpViewPresentStatusComboBoxEdit.DisplayMember = PickUpViewTargetStatusComboBoxEdit.DisplayMember = "name";

            if (pickUpViewViewModel == null)
            {
                PickUpViewNameTextEdit.Text = "";
                PickUpViewListTypeComboBoxEdit.SelectedValue = null;
                PickUpViewStatusTypeComboBoxEdit.SelectedValue = null;
                PickUpViewPresentStatusComboBoxEdit.SelectedValue = null;
                PickUpViewTargetStatusComboBoxEdit.SelectedValue = null;
                PickUpViewAcceptButton.Text = "Dodaj";
                // A null parameter is what AcceptPickUpViewPopup_Clicked reads as create mode.
                PickUpViewAcceptButton.CommandParameter = null;
                // Stay disabled until a status type is chosen, when the SelectionChanged handler
                // fills and enables them.
                PickUpViewPresentStatusComboBoxEdit.IsEnabled = false;
                PickUpViewTargetStatusComboBoxEdit.IsEnabled = false;
            }
            else
            {
                PickUpViewNameTextEdit.Text = pickUpViewViewModel.PickUpView.Name;
                PickUpViewListTypeComboBoxEdit.SelectedValue = pickUpViewViewModel.PickUpView.ListType;
                // The lookups below cast the status pickers' ItemsSource, which only the
                // constructor's SelectionChanged handler assigns. They therefore depend on that
                // handler having run for the status type set here.
                PickUpViewStatusTypeComboBoxEdit.SelectedValue = pickUpViewViewModel.PickUpView.StatusType;
                // Standard views match their saved statuses by API id.
                if (pickUpViewViewModel.PickUpView.StatusType == PickUpStatusType.Standard)
                {
                    PickUpViewPresentStatusComboBoxEdit.SelectedValue = ((List<ResponseBaselinkerOrderStatusGetListStatus>)PickUpViewPresentStatusComboBoxEdit.ItemsSource).FirstOrDefault(s => s.id == pickUpViewViewModel.PickUpView.Status.PresentId);
                    PickUpViewTargetStatusComboBoxEdit.SelectedValue = ((List<ResponseBaselinkerOrderStatusGetListStatus>)PickUpViewTargetStatusComboBoxEdit.ItemsSource).FirstOrDefault(s => s.id == pickUpViewViewModel.PickUpView.Status.TargetId);
                }
                // Grouped entries have no real id, so grouped views match their saved statuses by
                // group name instead.
                if (pickUpViewViewModel.PickUpView.StatusType == PickUpStatusType.Grouped)
                {
                    PickUpViewPresentStatusComboBoxEdit.SelectedValue = ((List<ResponseBaselinkerOrderStatusGetListStatus>)PickUpViewPresentStatusComboBoxEdit.ItemsSource).FirstOrDefault(s => s.name == pickUpViewViewModel.PickUpView.Status.Present);
                    PickUpViewTargetStatusComboBoxEdit.SelectedValue = ((List<ResponseBaselinkerOrderStatusGetListStatus>)PickUpViewTargetStatusComboBoxEdit.ItemsSource).FirstOrDefault(s => s.name == pickUpViewViewModel.PickUpView.Status.Target);
                }
                PickUpViewAcceptButton.Text = "Edytuj";
                PickUpViewAcceptButton.CommandParameter = pickUpViewViewModel;
            }

            PickUpViewPopup.IsOpen = true;
        }

        private void ModifyPickUpView_OnTapped(object sender, EventArgs e)
        {
            // Each card's CommandParameter binds to its own PickUpViewViewModel, which arrives
            // here through TappedEventArgs.Parameter.
            var pickUpViewViewModel = (PickUpViewViewModel)((TappedEventArgs)e).Parameter;
            OpenModifyPickUpViewPopup(pickUpViewViewModel);
        }

        private async void DeletePickUpView_OnTapped(object sender, EventArgs e)
        {
            var tappedArgs = (TappedEventArgs)e;
            var pickUpViewViewModel = (PickUpViewViewModel)tappedArgs.Parameter;

            // DisplayAlert returns true only for the "Usuń" button, so cancelling or dismissing
            // keeps the view.
            if (!await DisplayAlert("Czy usunąć?", $"Czy na pewno chcesz usunąć widok: {pickUpViewViewModel.PickUpView.Name}?", "Usuń", "Anuluj"))
            {
                return;
            }

            // Removes the card from the page model's collection.
            ViewModel.ProfilePickUpViewViewModels.Remove(pickUpViewViewModel);
        }
    }
}
