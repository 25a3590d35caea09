/*
 * Backs an order's item list. Shell passes the order_id query parameter through OrderId to the
 * page's OnLoadPage, and the bound collection and commands route back to the page.
 */
using Xamarin.Forms;
using TalveDex.Models;
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.ViewModels;

namespace TalveDex.MVVM.PageModels;

[QueryProperty(nameof(OrderId),"order_id")]
public class OrderProductsPageModel : BasePageModel<OrderProductsPage>
{

    private PridarexObservableCollectionView<OrderProductViewModel> _orderProductViewModels = new();

    public OrderProductsPageModel() : base("")
    {
        
    }

    #region Properties

    /// <summary>
    /// Write-only, so Page must already be assigned when the query is applied.
    /// </summary>
    public string OrderId { set => Page.OnLoadPage(value); }
    
    public PridarexObservableCollectionView<OrderProductViewModel> OrderProductViewModels
    {
        get => _orderProductViewModels;
        set => SetProperty(ref _orderProductViewModels, value);
    }
    #endregion
    
    #region Commands

    /// <summary>
    /// A new Command is built on every read, and each calls a method on the current Page.
    /// </summary>
    public Command BackCommand => new Command(Page.GoBack);
    public Command ScanCommand => new Command(Page.ServeZXingScannerPage);
    public Command ApproveCommand => new Command(Page.ApproveOrder);
    #endregion
}
