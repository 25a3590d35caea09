/*
 * Code-behind for the loading popup: the message goes into a new LoadingPopupModel, which the base
 * class links to this page and binds before the XAML view loads.
 */
using TalveDex.MVVM.PopupModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Popup = Rg.Plugins.Popup.Pages.PopupPage;

namespace TalveDex.MVVM.PopupPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopupPage
    {
        public LoadingPopupPage(string loadingMessage) : base(new LoadingPopupModel(loadingMessage))
        {
            InitializeComponent();
        }
    }
}
