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
    public Geometry LogoPathData => (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M377 3543 l3 -1238 667 0 c711 1 763 3 943 51 264 69 444 231 495 445 19 83 19 265 0 348 -45 189 -187 347 -370 413 -36 12 -65 25 -65 28 0 3 23 19 51 35 114 67 218 211 254 350 20 77 20 253 0 328 -59 229 -244 379 -550 448 -97 22 -119 23 -765 26 l-665 4 2 -1238z m1213 947 c287 -34 432 -167 431 -395 0 -192 -105 -310 -331 -372 -58 -16 -114 -18 -515 -18 l-450 0 -3 385 c-1 212 0 391 3 397 6 16 736 18 865 3z m95 -1080 c233 -25 361 -93 427 -228 32 -64 33 -72 33 -182 0 -103 -3 -121 -26 -170 -51 -108 -155 -181 -307 -217 -69 -16 -130 -18 -582 -18 l-505 0 -3 400 c-1 220 0 406 3 412 6 16 818 18 960 3zM3060 3540 l0 -1240 845 0 845 0 0 155 0 155 -670 0 -670 0 0 1085 0 1085 -175 0 -175 0 0 -1240zM1160 1123 l0 -723 63 0 62 0 -3 332 c-1 183 0 339 3 347 3 8 78 -135 172 -332 l166 -347 68 0 68 0 -38 82 c-21 46 -102 215 -179 375 l-141 293 165 346 c90 190 164 346 164 347 0 1 -32 0 -71 -3 l-71 -5 -146 -312 c-80 -172 -150 -313 -154 -313 -5 0 -8 142 -8 316 l1 316 -60 2 -61 1 0 -722zM2095 1838 c-4 -13 -255 -1421 -255 -1432 0 -3 27 -6 60 -6 33 0 60 2 60 5 0 9 40 258 46 288 l6 27 143 0 c128 0 144 -2 149 -17 2 -10 14 -82 27 -160 l21 -143 62 0 62 0 -128 723 c-70 397 -128 723 -128 725 0 1 -27 2 -60 2 -40 0 -62 -4 -65 -12z m125 -603 c33 -202 60 -376 60 -386 0 -18 -10 -19 -125 -19 -104 0 -125 3 -125 15 0 8 27 180 60 382 33 203 60 372 60 377 0 45 19 -55 70 -369zM2660 1845 c0 0 -1 -325 -3 -723 l-2 -722 58 0 57 0 0 533 c1 442 3 528 14 507 7 -14 95 -253 197 -532 l183 -508 43 0 43 0 0 723 0 722 -57 -1 -58 -2 -5 -517 -5 -518 -186 514 -187 514 -46 5 c-25 3 -46 6 -46 5zM3490 1845 c0 0 -1 -325 -3 -723 l-2 -722 238 0 237 0 0 55 0 55 -175 0 -175 0 0 285 0 285 155 0 155 0 0 55 0 55 -155 0 -155 0 2 273 3 272 168 0 167 0 0 55 0 55 -230 0 c-126 0 -230 0 -230 0zM4170 1845 c0 0 -1 -325 -3 -723 l-2 -722 62 0 63 0 2 667 3 668 165 0 165 0 0 -265 0 -265 -118 -3 c-84 -2 -119 -6 -123 -15 -5 -13 251 -765 265 -780 4 -4 35 -7 68 -5 l60 3 -118 330 c-66 182 -121 337 -124 346 -5 15 6 17 81 20 80 4 87 6 110 32 l24 28 0 309 0 308 -26 31 -25 30 -265 3 c-145 2 -264 3 -264 3zM386 1809 c-26 -30 -26 -31 -26 -211 0 -141 3 -187 15 -211 9 -18 108 -144 220 -280 l205 -248 0 -175 0 -175 -157 3 -158 3 -2 174 -2 173 -60 2 -61 1 0 -192 c0 -128 4 -201 12 -218 22 -50 49 -55 273 -55 230 0 255 6 274 61 14 40 15 371 1 419 -6 22 -88 129 -225 295 l-215 260 2 150 3 150 155 0 155 0 3 -162 2 -163 65 0 65 0 0 170 c0 182 -9 228 -48 249 -13 7 -104 11 -245 11 l-225 0 -26 -31z");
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
    public string AboutValue => "Aplikacja do synchronizacji zamówień z BaseLinker.";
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
