/*
 * Backs the profile page. Shell passes the profile_id query parameter through ProfileId, which
 * loads the profile for the page. The edited fields and the list of pick-up views write through to
 * the profile, and every change is saved by the page's SaveProfile.
 */
using System.Linq;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using MvvmHelpers;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;
using Xamarin.Forms;

namespace TalveDex.MVVM.PageModels;

[QueryProperty(nameof(ProfileId), "profile_id")]
public class ProfilePageModel : BasePageModel<ProfilePage>
{
    private ObservableRangeCollection<PickUpViewViewModel> _profilePickUpViewViewModels = new();

    public ProfilePageModel() : base("")
    {
    }

    /// <summary>
    /// Reads the page's Profile each time, so the profile loaded by ProfileId is seen at once.
    /// </summary>
    public Profile Profile => Page.Profile;

    public string ProfileId
    {
        set
        {
            var profile = UtilityModule.Instance.SqLiteService.FindProfile(int.Parse(value));
            Page.Profile = profile;
            Page.ProfileViewModel = new ProfileViewModel(profile);
            // Wraps each stored view in a view model. The setter below hooks the new collection's
            // CollectionChanged.
            ProfilePickUpViewViewModels = new ObservableRangeCollection<PickUpViewViewModel>(profile.PickUpViews.ConvertAll(p => new PickUpViewViewModel(p)));
            // An empty property name raises PropertyChanged for every property, so all bindings
            // re-read the newly loaded profile.
            OnPropertyChanged(string.Empty);
        }
    }

    public string ProfileName
    {
        get => Profile?.Name;
        set => SetProfileValue(() => Profile.Name = value);
    }

    /// <summary>
    /// Read-only: the API link and token are shown on this page but not edited.
    /// </summary>
    public string ProfileApiLink => Profile?.ApiLink;

    public string ProfileApiToken => Profile?.ApiToken;

    public string ProfileStatusSeparator
    {
        get => Profile?.StatusSeparator;
        set => SetProfileValue(() => Profile.StatusSeparator = value);
    }

    public string ProfileLocationInfoSeparator
    {
        get => Profile?.LocationInfoSeparator;
        set => SetProfileValue(() => Profile.LocationInfoSeparator = value);
    }

    public ObservableRangeCollection<PickUpViewViewModel> ProfilePickUpViewViewModels
    {
        get => _profilePickUpViewViewModels;
        set
        {
            SetProperty(ref _profilePickUpViewViewModels, value);
            // Any add, remove or move in the list replaces Profile.PickUpViews with the views in
            // list order, then saves. For example, removing one of three cards leaves two views in
            // the profile.
            value.CollectionChanged += (s, e) => SetProfileValue(() => Profile.PickUpViews = value.Select(v => v.PickUpView).ToList());
        }
    }

    public Command CreatePickUpViewCommand => new Command(Page.CreatePickUpView);

    /// <summary>
    /// Does nothing while no profile is loaded, so bindings that fire before ProfileId is set
    /// neither write nor save. Otherwise it applies the change and saves at once.
    /// </summary>
    private void SetProfileValue(System.Action set)
    {
        if (Profile == null)
        {
            return;
        }

        set();
        Page.SaveProfile();
    }
}
