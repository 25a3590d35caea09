/*
 * Backs the login screen, holding the email, password and remember-user values bound by the view.
 * Its three commands hand work back to LoginPage: logging in with the typed credentials, copying
 * the device Guid to the clipboard, and opening the camera scanner. Page must be assigned before
 * any command runs, since each one calls into it. Read-only properties supply the logo geometry,
 * version label, device Guid and about text.
 */
using System;
using System.Windows.Input;
using TalveDex.Models;
using TalveDex.MVVM.Pages;
using TalveDex.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Shapes;


namespace TalveDex.MVVM.PageModels;

public class LoginPageModel : BasePageModel<LoginPage>
{
    /// <summary>
    /// The credentials start as empty strings rather than null, so bindings and the login call
    /// never receive null unless the view sets it.
    /// </summary>
    private string _emailValue = "";
    private string _passwordValue = "";
    private bool _showGuid = false;
    private bool _rememberUserValue;

    /// <summary>
    /// Each read parses the fixed path string into a new Geometry through PathGeometryConverter,
    /// and invariant parsing keeps the numbers independent of the device culture.
    /// </summary>
    public Geometry LogoPathData => (Geometry)new PathGeometryConverter().ConvertFromInvariantString(Constans.LogoIconPath);
    public string AppVersionValue => "wersja: "+ Config.Version;
    
    /// <summary>
    /// Passing "Logowanie" makes the base constructor set it as the Title.
    /// </summary>
    public LoginPageModel() : base("Logowanie")
    {
        // Each command wraps a private method that delegates to the page.
        LoginCommand = new Command(Login);
        CopyGuidCommand = new Command(CopyGuid);
        CameraScanCommand= new Command(CameraScan);
    }

    #region Properties

    public string EmailValue
    {
        get => _emailValue;
        set => SetProperty(ref _emailValue, value);
    }

    public string PasswordValue
    {
        get => _passwordValue;
        set => SetProperty(ref _passwordValue, value);
    }

    public bool ShowGuid
    {
        get => _showGuid;
        set => SetProperty(ref _showGuid, value);
    }

    public bool RememberUserValue
    {
        get => _rememberUserValue;
        set => SetProperty(ref _rememberUserValue, value); 
    }

    /// <summary>
    /// Read from Config on every access, so it reflects whatever Config holds at that moment.
    /// </summary>
    public string DeviceGuid => Config.Guid;
    public string AboutValue => Config.About;
    #endregion

    #region Commands
    
    public ICommand CameraScanCommand { get; set; }
    
    public ICommand CopyGuidCommand { get; set; }
    
    /// <summary>
    /// Get-only, unlike the other two commands, so it can be assigned only in the constructor.
    /// </summary>
    public ICommand LoginCommand { get; }
    

    #endregion

    #region Methods

    /// <summary>
    /// The values are not checked here, and both strings, possibly empty, go straight to the page.
    /// </summary>
    private void Login()
    {
        Page.LoginButtonClicked(EmailValue,PasswordValue);
    }

    /// <summary>
    /// The handler is async void because Command takes an Action. The confirmation is shown before
    /// the clipboard write is awaited.
    /// </summary>
    private async void CopyGuid()
    {
        Tools.ShowMessage(Page, "Skopiowano Guid urządzenia do schowka");
        await Clipboard.SetTextAsync(Config.Guid);
    }

    /// <summary>
    /// The camera scanner flow lives entirely in the page.
    /// </summary>
    private void CameraScan()
    {
        Page.ServeZXingScannerPage();
    }

    #endregion

}
