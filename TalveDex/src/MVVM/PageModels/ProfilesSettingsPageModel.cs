/*
 * Backs the list of stored profiles; the add command opens the page's creation popup.
 */
using MvvmHelpers;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;
using Xamarin.Forms;

namespace TalveDex.MVVM.PageModels;

public class ProfilesSettingsPageModel : BasePageModel<ProfilesSettingsPage>
{
    private ObservableRangeCollection<ProfileViewModel> _profileViewModels = new();

    public ProfilesSettingsPageModel() : base("Ustawienia profili")
    {
    }

    public ObservableRangeCollection<ProfileViewModel> ProfileViewModels
    {
        get => _profileViewModels;
        set => SetProperty(ref _profileViewModels, value);
    }

    public Command AddProfileCommand => new Command(Page.AddProfile);
}
