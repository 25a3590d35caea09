/*
 * Popup models keep their page; the generic Page casts it to the concrete type, throwing if
 * another page type was stored.
 */
using MvvmHelpers;
using TalveDex.MVVM.PopupPages;

namespace TalveDex.MVVM.PopupModels
{
    public class BasePopupModel<T> : BasePopupModel where T : BasePopupPage
    {
        public T Page
        {
            get => (T)ProtectedPage;
            set => ProtectedPage = value;
        }
    }

    public class BasePopupModel : BaseViewModel
    {
        public BasePopupPage? ProtectedPage { get; set; }
    }
}
