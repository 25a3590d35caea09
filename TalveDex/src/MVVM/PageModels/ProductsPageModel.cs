/*
 * Backs the products of one pick-up view. Shell passes the pick_up_view_id query parameter
 * through PickUpViewId to the page's OnLoadPage; the commands go back, open the camera scanner
 * and approve the gathered orders.
 */
using TalveDex.Models;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;
using Xamarin.Forms;

namespace TalveDex.MVVM.PageModels;

[QueryProperty(nameof(PickUpViewId), "pick_up_view_id")]
public class ProductsPageModel : BasePageModel<ProductsPage>
{
    /// <summary>
    /// Its NotifyItem replaces one matching product row in place, so only that row is rebuilt.
    /// </summary>
    private PridarexObservableCollectionView<ProductViewModel> _productViewModels = new();
    private string _pickUpViewName;
    private bool _isErrorVisible;
    private bool _isCollectionViewVisible;
    private bool _isOrderExpanded;

    public ProductsPageModel() : base("")
    {
    }

    /// <summary>
    /// Write-only. A null value is ignored, and a value that is not an integer makes int.Parse
    /// throw FormatException before the page loads.
    /// </summary>
    public string PickUpViewId { set { if (value != null) Page.OnLoadPage(int.Parse(value)); } }

    public PridarexObservableCollectionView<ProductViewModel> ProductViewModels
    {
        get => _productViewModels;
        set => SetProperty(ref _productViewModels, value);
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

    /// <summary>
    /// A flag with change notification; nothing in this class sets it.
    /// </summary>
    public bool IsOrderExpanded
    {
        get => _isOrderExpanded;
        set => SetProperty(ref _isOrderExpanded, value);
    }

    /// <summary>
    /// Each read builds a new Command bound to the page's method, so every re-read of the property
    /// gives a fresh instance.
    /// </summary>
    public Command ScanCommand => new Command(Page.ServeZXingScannerPage);
    /// <summary>
    /// Like ScanCommand, this builds a fresh Command on each read, here running the page's
    /// ApproveOrders.
    /// </summary>
    public Command ApproveCommand => new Command(Page.ApproveOrders);
    /// <summary>
    /// Builds a fresh Command on each read that runs the page's GoBack.
    /// </summary>
    public Command BackCommand => new Command(Page.GoBack);
}
