/*
 * Backs the list of all pick-up views: the page fills the cards and switches between the list and
 * the hint shown when there are none.
 */
using MvvmHelpers;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;

namespace TalveDex.MVVM.PageModels;

public class PickUpViewsListPageModel : BasePageModel<PickUpViewsListPage>
{
    private ObservableRangeCollection<PickUpViewViewModel> _pickUpViewModels = new();
    private bool _isErrorVisible;
    private bool _isCollectionViewVisible;

    public PickUpViewsListPageModel() : base("Widoki zbierania")
    {
    }

    public ObservableRangeCollection<PickUpViewViewModel> PickUpViewModels
    {
        get => _pickUpViewModels;
        set => SetProperty(ref _pickUpViewModels, value);
    }

    public bool IsErrorVisible
    {
        get => _isErrorVisible;
        set => SetProperty(ref _isErrorVisible, value);
    }

    public bool IsCollectionViewVisible
    {
        get => _isCollectionViewVisible;
        set => SetProperty(ref _isCollectionViewVisible, value);
    }
}
