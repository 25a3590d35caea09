/*
 * Application startup: the constructor registers the DevExpress controls, fetches the platform
 * scanner through DependencyService, loads the XAML resources, then puts the database,
 * order-gathering sync service and settings on the shared UtilityModule singleton before speech
 * setup, cached-image cleanup and showing the shell.
 */
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.DataForm;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using JallaNor.Modules;
using JallaNor.Services;
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.Utils;
using Xamarin.Forms;

namespace TalveDex
{
    public partial class App : Application
    {
        public static IScannerService ScannerService;
        /// <summary>
        /// Shell.Current is null until MainPage is assigned at the end of the constructor, so this
        /// returns null before then.
        /// </summary>
        public static AppShell AppShell => (AppShell)Shell.Current;

        public App()
        {
            DevExpress.XamarinForms.CollectionView.Initializer.Init();
            DevExpress.XamarinForms.Popup.Initializer.Init();
            DevExpress.XamarinForms.Editors.Initializer.Init();
            DevExpress.XamarinForms.DataForm.Initializer.Init();

            //Core инициализация плагинов
            ScannerService = DependencyService.Get<IScannerService>();

            // Loads the App.xaml colours and styles before AppShell is created, so its pages can
            // resolve them.
            InitializeComponent();

            // Запуск сервисов ядра
            UtilityModule.Instance.SqLiteService = new SqLiteService(Constans.DbFilePath);
            UtilityModule.Instance.BaseLinkerGatherSynchronizeService = new BaseLinkerGatherSynchronizeService();
            UtilityModule.Instance.Settings = Config.GenerateSettings();

            Tools.SetSpeechOptions();
            ImageConverter.DeleteAllImages();

            MainPage = new AppShell();
        }

        protected override void OnStart()
        {
            // Startup runs the same code path as returning from the background.
            OnResume();
        }
    }
}
