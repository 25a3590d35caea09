using Xamarin.Forms;

namespace TalveDex.Interfaces
{
    /// <summary>
    /// The device's hardware scanner, delivering its results to the page it is activated for.
    /// </summary>
    public interface IScannerService
    {
        void Activate(Page page);

        void Deactivate();
    }
}
