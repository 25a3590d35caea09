/*
 * Shows a scanned code: ServeScanResult writes each result into the page model's EanResultValue,
 * which the label displays, and GetScanEditor hands the transparent ScanEditor entry to the base
 * page.
 */
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.MVVM.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ScannerPage : BasePage<ScannerPageModel>, IScannerPage
{
    public ScannerPage():base(new ScannerPageModel())
    {
        InitializeComponent();
    }

    /// <summary>
    /// The scan type is not used, so every kind of scan replaces the shown value the same way.
    /// </summary>
    public override void ServeScanResult(ScanType scanType, string scanedValue)
    {
        ViewModel.EanResultValue = scanedValue;
    }

    public override Entry GetScanEditor()
    {
        return ScanEditor;
    }
}
