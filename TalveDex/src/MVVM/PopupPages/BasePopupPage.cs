/*
 * Each popup page gives itself to its popup model before binding it, so the model can reach the
 * page that shows it.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace TalveDex.MVVM.PopupPages
{
    public class BasePopupPage<T> : BasePopupPage where T : PopupModels.BasePopupModel
    {
        public T ViewModel { get; }

        public BasePopupPage(T viewModel)
        {
            viewModel.ProtectedPage = this;
            ViewModel = viewModel;
            BindingContext = viewModel;
        }
    }

    public class BasePopupPage : Rg.Plugins.Popup.Pages.PopupPage {}
}
