/*
 * Holds the text for the loading popup's label, set once at construction.
 */
using TalveDex.MVVM.PopupPages;

namespace TalveDex.MVVM.PopupModels
{
    public class LoadingPopupModel : BasePopupModel<LoadingPopupPage>
    {
        public LoadingPopupModel(string loadingMessage)
        {
            LoadingMessage = loadingMessage;
        }
        
        public string LoadingMessage { get; }
    }
}
