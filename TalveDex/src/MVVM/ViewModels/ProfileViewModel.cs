/*
 * Wraps a profile for binding and builds one PickUpViewViewModel per pick-up view in the
 * constructor. Assigning a new Profile later changes ProfileName but does not rebuild
 * ProfilePickUpViews.
 */
using JallaNor.Model.ProfileModels;
using MvvmHelpers;

namespace TalveDex.MVVM.ViewModels
{
    public class ProfileViewModel : ObservableObject
    {
        public Profile Profile { get; set; }
    
        public ProfileViewModel(Profile profile)
        {
            Profile = profile;
            ProfilePickUpViews = new ObservableRangeCollection<PickUpViewViewModel>(Profile.PickUpViews.ConvertAll(p => new PickUpViewViewModel(p)));
        }

        public string ProfileName => Profile.Name;

        private ObservableRangeCollection<PickUpViewViewModel> _profilePickUpViews = new();

        public ObservableRangeCollection<PickUpViewViewModel> ProfilePickUpViews
        {
            get => _profilePickUpViews;
            set => SetProperty(ref _profilePickUpViews, value);
        }
    }
}
