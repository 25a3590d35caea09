/*
 * Signs the user in, either with email and password or with a scanned login code. Both paths send
 * the credentials to FunctionApi.LogowanieAsync and pass the returned token to CheckTokenAndGuid.
 * That method checks the licence for this device's Config.Guid, records the login, stores operator
 * settings when the server asks for it, and navigates to the pick-up list. When the server cannot
 * be reached, it can fall back to the stored token. On load, the page first shows and deletes any
 * crash report, then retries the stored token if its licence date has not passed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JallaNor.Modules;
using JallaNor.Model.WebService;
using JallaNor.Model.WebService.Model;
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.Modules;
using TalveDex.MVVM.PageModels;
using TalveDex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveDex.MVVM.Pages {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class LoginPage : BasePage<LoginPageModel>, IScannerPage {

    public LoginPage() : base(new LoginPageModel()) {
      InitializeComponent();
      OnLoad();
    }

    private async void OnLoad() {

      //OnCrashLog

      string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
      // The file is deleted only after the alert is dismissed, so each crash report is shown once.
      string errorFilePath = Path.Combine(documentsFolder, "Fatal.log");

      if (File.Exists(errorFilePath)) {
        string crashReport = File.ReadAllText(errorFilePath);
        await DisplayAlert("Crash Report", crashReport, "Zamknij");
        File.Delete(errorFilePath);
      }

      // Automatic sign-in runs only when a token is stored and its licence date is not yet past.
      if (!string.IsNullOrEmpty(Config.LoginToken) && Config.LoginLicenceDate >= DateTime.Now) {
        CheckTokenAndGuid(Config.LoginToken);
      }
    }

    public override async void ServeScanResult(ScanType scanType, string scanedValue) {
      RespWb respWb = await Tools.OnLoadingPopup("Logowanie...", async () => await FunctionApi.LogowanieAsync(scanedValue));

      if (!respWb.Success) {
        Tools.ShowMessage(this, respWb.Msg);
        return;
      }

      // The response's Data is turned into a string to obtain the token used for the licence
      // check.
      CheckTokenAndGuid(respWb.Data.ToString());
    }

    public async void LoginButtonClicked(string email, string password) {

      // Whitespace-only fields are rejected before any request is sent.
      if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(password)) {
        Tools.ShowMessage(this, "Należy uzupełnić email i hasło");
        return;
      }

      RespWb respWb = await Tools.OnLoadingPopup("Logowanie...", async () => await FunctionApi.LogowanieAsync(email, password));
      if (!respWb.Success) {
        Tools.ShowMessage(this, respWb.Msg);
        return;
      }


      CheckTokenAndGuid(respWb.Data.ToString());
    }

    private async void CheckTokenAndGuid(string token) {

      RespResult respResult = await Tools.OnLoadingPopup("Logowanie...", async () => await FunctionApi.GetLicence(token, Config.Guid));

      if (!respResult.RespApi.Success) { //unsuccess

        if (respResult.RespWb.ErrorCode == PridarexErrorCode.Network) {
          Tools.ShowMessage(this, "Wystąpił błąd nawiązania połączenia z serwerem"); //offlineApp

          // Offline login needs a stored token, an unexpired licence and a sync no older than 3
          // days. For example, a sync at 10:00 on the 1st allows offline login until 10:00 on the
          // 4th.
          if (string.IsNullOrEmpty(Config.LoginToken) || Config.LoginLicenceDate < DateTime.Now || DateTime.Now > Config.LoginSynchroDate.AddDays(3)) { //wymagane logowanie
            return;
          }

          LoginModule.Instance.Login(Config.LoginToken, Config.LoginLicenceDate, true, false);
          OpenMainPage();
          return;
        }

        // Unlike the final failure branch, this case shows its message without calling Logout.
        if (respResult.RespWb.StatusCode == System.Net.HttpStatusCode.PreconditionFailed) {
          Tools.ShowMessage(this, string.IsNullOrEmpty(respResult.RespApi.Message) ? "Błędna licencja" : respResult.RespApi.Message);
          return;
        }

        Tools.ShowMessage(this, respResult.RespApi.Message);
        LoginModule.Instance.Logout();
        return;
      }

      //success 
      LoginModule.Instance.Login(token, DateTime.Parse(respResult.RespApi.LicenceDate), ViewModel.RememberUserValue, true);

      // Settings are fetched only when the licence response sets SettingUpdate, and saved only if
      // that fetch succeeded. The page navigates either way.
      RespSettingResult respSettingResult = null;
      if (respResult.RespApi.SettingUpdate) {
        respSettingResult = await Tools.OnLoadingPopup("Synchronizacja ustawień...", async () => await FunctionApi.GetOperatorSettings(token, Config.Guid));
      }

      if (respSettingResult != null && respSettingResult.RespWb.Success) {
        await Tools.OnLoadingPopup("Synchronizacja ustawień...", async () => await SaveSettingsOnDevice(respSettingResult.RespSettings));
      }

      OpenMainPage();
    }

    /// <summary>
    /// Writes the settings into Config first, then saves the profiles through the SQLite service,
    /// and returns true once both finish.
    /// </summary>
    public static async Task<bool> SaveSettingsOnDevice(RespSettings respSettings) {
      //config
      Config.SetValuesFromRespSettings(respSettings);

      await UtilityModule.Instance.SqLiteService.SaveProfilesFromApi(respSettings);

      return true;

    }

    private async void OpenMainPage() {
      // The IsBusy guard stops a second navigation from starting while GoToAsync is still pending.
      if (IsBusy) {
        return;
      }

      IsBusy = true;

      //clear credentials
      ViewModel.EmailValue = "";
      ViewModel.PasswordValue = "";
      ViewModel.RememberUserValue = false;
      ViewModel.ShowGuid = false;

      // The leading "//" makes this an absolute Shell route.
      await Shell.Current.GoToAsync("//PickUpViewsListPage");

      IsBusy = false;
    }
  }
}
