/*
 * Wires the page title, the Shell back action and the product list to page model properties
 * resolved through the BindingContext, after InitializeComponent has built the list control.
 */
using DevExpress.XamarinForms.CollectionView;
using TalveDex.Interfaces;
using TalveDex.MVVM.CustomControls;
using TalveDex.MVVM.PageModels;
using MvvmHelpers.Commands;
using Rg.Plugins.Popup.Extensions;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages;

public partial class ProductsPage : BasePage<ProductsPageModel>, IScannerPage
{
    #region Powiązania
    private void ApplyBindings()
    {
        SetBinding(TitleProperty, new Binding(nameof(ProductsPageModel.PickUpViewName)));

        var backButtonBehavior = new BackButtonBehavior();
        // A bound command replaces Shell's default back navigation, so leaving the page depends on
        // BackCommand.
        backButtonBehavior.SetBinding(BackButtonBehavior.CommandProperty, new Binding(nameof(ProductsPageModel.BackCommand)));
        Shell.SetBackButtonBehavior(this, backButtonBehavior);

        ProductsCollectionView.SetBinding(DXCollectionView.ItemsSourceProperty, new Binding(nameof(ProductsPageModel.ProductViewModels)));
        // IsVisibleProperty is the inherited VisualElement field, applied here to the list, so
        // only the list hides, not the page.
        ProductsCollectionView.SetBinding(IsVisibleProperty, new Binding(nameof(ProductsPageModel.IsCollectionViewVisible)));
    }
    #endregion
}
