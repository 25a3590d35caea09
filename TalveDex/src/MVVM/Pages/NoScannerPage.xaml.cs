/*
 * Code-behind for a page that shows one centred label and creates its own NoScannerPageModel.
 */
using TalveDex.MVVM.Pages;
using TalveDex.MVVM.PageModels;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoScannerPage : BasePage<NoScannerPageModel>
    {
        public NoScannerPage() : base(new NoScannerPageModel())
        {
            // Builds the label layout declared in the compiled XAML.
            InitializeComponent();
        }
    }
}
