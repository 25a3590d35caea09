/*
 * Code-behind for the profile list page: each time it appears, it rebuilds ProfileViewModels from
 * the profiles in SQLite storage. Tapping a row opens ProfilePage for that profile's Id. Tapping
 * the row's delete icon asks for confirmation, deletes the profile from storage, then removes it
 * from the list. AddProfile resets and opens the creation popup, whose confirm button validates
 * the fields, checks the token, saves the whole list and opens the new profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;
using TalveDex.Models;
using TalveDex.Utils;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;

namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilesSettingsPage : BasePage<ProfilesSettingsPageModel>
    {
        public ProfilesSettingsPage() : base(new ProfilesSettingsPageModel())
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            List<Profile> profiles = UtilityModule.Instance.SqLiteService.GetAllProfiles();
            // A fresh collection is built on every appearance, so the list always mirrors storage
            // rather than earlier in-memory state.
            ViewModel.ProfileViewModels = new();

            ViewModel.ProfileViewModels.AddRange(profiles.ConvertAll((p) => new ProfileViewModel(p)));
        }

        private void ProfileList_OnTapped(object sender, EventArgs e)
        {
            // The parameter is the Profile.Id bound as CommandParameter in the row template, so it
            // is boxed as an int.
            int profileId = (int) ((TappedEventArgs) e).Parameter;
            OpenProfilePage(profileId);
        }

        public void AddProfile()
        {
            NewProfileNameTextEdit.Text = string.Empty;
            // The API field is prefilled with a default endpoint, while the name and token fields
            // start empty.
            NewProfileApiTextEdit.Text = Config.AddresDlaNowychProfili;
            NewProfileTokenTextEdit.Text = string.Empty;
            CreateProfilePopup.IsOpen = true;
        }

        private async void CreateProfile_OnClicked(object sender, EventArgs e)
        {
            Profile newProfile = new()
            {
                Name      = NewProfileNameTextEdit.Text,
                ApiLink   = NewProfileApiTextEdit.Text,
                ApiToken  = NewProfileTokenTextEdit.Text,
                PickUpViews = new List<PickUpView>()
            };

            // Any empty field stops creation with the popup still open, so the user can correct
            // the input.
            if (string.IsNullOrEmpty(newProfile.Name) || string.IsNullOrEmpty(newProfile.ApiLink) ||
                string.IsNullOrEmpty(newProfile.ApiToken))
            {
                DisplayAlert("", "Należy uzupełnić wszystkie pola", "Ok");
                return;
            }

            bool isCorrectToken;

            try
            {
                // Any exception from the check is reported as a connection error, and a false
                // result is reported as bad credentials.
                isCorrectToken = await Tools.OnLoadingPopup("Sprawdzanie autoryzacji...",
                    async () => await BaseLinkerModule.CheckToken(newProfile.ApiLink, newProfile.ApiToken));
            }
            catch
            {
                DisplayAlert("", "Błąd z połączeniem", "Ok");
                return;
            }

            if (!isCorrectToken)
            {
                DisplayAlert("", "Błędne dane autoryzacji", "Ok");
                return;
            }

            CreateProfilePopup.IsOpen = false;
            ViewModel.ProfileViewModels.Add(new ProfileViewModel(newProfile));
            // The entire list, including the new entry, is written to storage rather than just the
            // new profile.
            await UtilityModule.Instance.SqLiteService.SaveProfiles(ViewModel.ProfileViewModels.ToList()
                .ConvertAll((p) => p.Profile));
            // The Id is read after saving, so navigation uses whatever Id the profile holds at
            // that point.
            OpenProfilePage(newProfile.Id);
        }

        private async void OpenProfilePage(int profileId)
        {
            await Shell.Current.GoToAsync($"/{nameof(ProfilePage)}?profile_id={profileId}");
        }

        private void CloseCreateProfilePopup_OnClicked(object sender, EventArgs e)
        {
            CreateProfilePopup.IsOpen = false;
        }

        private async void DeleteProfile_OnTapped(object sender, EventArgs e)
        {
            TappedEventArgs tappedEventArgs = (TappedEventArgs)e;
            // This row's parameter is the whole Profile object, not its Id as in
            // ProfileList_OnTapped.
            Profile profile = (Profile) tappedEventArgs.Parameter;

            if (!await DisplayAlert("", $"Czy na pewno chcesz usunąć profil: {profile.Name}?", "Tak", "Nie"))
                return;

            // The match is made by Id, so it works even if the bound object is a different
            // instance.
            ProfileViewModel profileViewModel =
                ViewModel.ProfileViewModels.FirstOrDefault(p => p.Profile.Id == profile.Id);
            // Storage is updated before the list, and the view model is removed from the page
            // instance held by the shell.
            await UtilityModule.Instance.SqLiteService.DeleteProfile(profile);
            App.AppShell.GetPage<ProfilesSettingsPage>().ViewModel.ProfileViewModels.Remove(profileViewModel);
        }
    }
}
