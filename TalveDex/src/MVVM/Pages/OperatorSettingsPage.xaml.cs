/*
 * Settings page whose XAML binds narrator, sync, image and scanner options to its page model; each
 * appearance builds a new page model, replacing the constructor's, as the binding context.
 */
using TalveDex.MVVM.PageModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperatorSettingsPage : BasePage<OperatorSettingsPageModel>
    {
        public OperatorSettingsPage() : base(new OperatorSettingsPageModel())
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            this.BindingContext = ViewModel = new OperatorSettingsPageModel();
            base.OnAppearing();
        }

    }
}
