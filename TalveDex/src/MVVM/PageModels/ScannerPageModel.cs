/*
 * Backs the scanner test page: the last scanned code and the command that opens the camera.
 */
using TalveDex.MVVM.Pages;
using Xamarin.Forms;

namespace TalveDex.MVVM.PageModels;

public class ScannerPageModel : BasePageModel<ScannerPage>
{
    private string _eanResultValue;

    public ScannerPageModel() : base("Skaner")
    {
    }

    public string EanResultValue
    {
        get => _eanResultValue;
        set => SetProperty(ref _eanResultValue, value);
    }

    public Command OpenScannerCamera => new Command(Page.ServeZXingScannerPage);
}
