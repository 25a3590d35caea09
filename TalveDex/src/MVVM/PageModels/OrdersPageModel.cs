/*
 * Backs the orders of one pick-up view. Shell passes the pick_up_view_id query parameter through
 * PickUpViewId to the page's OnLoadPage; the commands open the camera scanner and the
 * approve-by-label popup.
 */
using TalveDex.Models;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;
using Xamarin.Forms;

namespace TalveDex.MVVM.PageModels;

[QueryProperty(nameof(PickUpViewId), "pick_up_view_id")]
public class OrdersPageModel : BasePageModel<OrdersPage>
{
    private PridarexObservableCollectionView<OrderViewModel> _orderViewModels = new();
    private string _pickUpViewName;
    private bool _isErrorVisible;
    private bool _isCollectionViewVisible;

    public OrdersPageModel() : base("")
    {
    }

    public string PickUpViewId { set { if (value != null) Page.OnLoadPage(int.Parse(value)); } }

    public PridarexObservableCollectionView<OrderViewModel> OrderViewModels
    {
        get => _orderViewModels;
        set => SetProperty(ref _orderViewModels, value);
    }

    public string PickUpViewName
    {
        get => _pickUpViewName;
        set => SetProperty(ref _pickUpViewName, value);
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

    public Command ScanCommand => new Command(Page.ServeZXingScannerPage);
    public Command ApproveByPackageNrCommand => new Command(Page.ShowPopup);
}
