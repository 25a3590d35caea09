/*
 * Page models keep a reference to their page: the untyped base stores it in ProtectedPage, and the
 * generic subclass exposes it as Page cast to its page type.
 */
using TalveDex.MVVM.Pages;
using MvvmHelpers;

namespace TalveDex.MVVM.PageModels;

public class BasePageModel<T> : BasePageModel where T : BasePage
{

    public new T Page
    {
        get => (T)ProtectedPage;
        set => ProtectedPage = value;
    }
    
    public BasePageModel(string title = "")
    {
        // An empty title leaves the inherited Title untouched.
        if(string.IsNullOrEmpty(title)) return;
        Title = title;
    }
}
public class BasePageModel : BaseViewModel
{
    public BasePage ProtectedPage { get; set; } // natywny PageModel zawiera obiekt Page do którego należy. Przydatne do standardowych czynoœci np. GoBack
}
