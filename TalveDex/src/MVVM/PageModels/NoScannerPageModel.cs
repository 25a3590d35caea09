/*
 * Page model for NoScannerPage that only sets its title.
 */
using TalveDex.MVVM.Pages;

namespace TalveDex.MVVM.PageModels;

public class NoScannerPageModel : BasePageModel<NoScannerPage>
{
    public NoScannerPageModel() : base("NoScannerPage")
    {
    }
}
