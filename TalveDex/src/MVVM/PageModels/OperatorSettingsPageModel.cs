/*
 * Edits operator options stored in Config. Each property setter updates its backing field, which
 * raises change notification, and then writes the value straight to Config, so changes take effect
 * without a separate save step. The constructor seeds every property from Config through those
 * setters, which also writes each Config value back with itself.
 */
using TalveDex.Models;
using TalveDex.MVVM.Pages;
using TalveDex.Utils;

namespace TalveDex.MVVM.PageModels;

public class OperatorSettingsPageModel: BasePageModel<OperatorSettingsPage>
{
    #region Fields
    private bool _czyDzwiek;
    private bool _synchronizeBaseLinker;

    private bool _downloadImages;
    private bool _cameraScan;
    private bool _otgScan;

    private double _glosnosc;

    private string _otgPrefix;
    private string _otgSuffix;
    #endregion
    
    #region Properties

    public bool CzyDzwiek
    {
        get => _czyDzwiek;
        set
        {
            // Config is written even when SetProperty finds the value unchanged and raises no
            // notification.
            SetProperty(ref _czyDzwiek, value);
            Config.CzyDzwiek = value;
        }
    }
    
    public double Glosnosc
    {
        get => _glosnosc;
        set
        {
            SetProperty(ref _glosnosc, value);
            Config.Glosnosc = value;
        }
    }
    
    public bool SynchronizeBaseLinker
    {
        get => _synchronizeBaseLinker;
        set
        {
            SetProperty(ref _synchronizeBaseLinker, value);
            Config.SynchronizeBaseLinker = value;
        }
    }
    
    public bool DownloadImages
    {
        get => _downloadImages;
        set
        {
            SetProperty(ref _downloadImages, value);
            Config.DownloadImages = value;
        }
    }
    
    public bool CameraScan
    {
        get => _cameraScan;
        set
        {
            SetProperty(ref _cameraScan, value);
            Config.CameraScan = value;
        }
    }
    
    public bool OtgScan
    {
        get => _otgScan;
        set
        {
            SetProperty(ref _otgScan, value);
            Config.OtgScan = value;
        }
    }
    
    /// <summary>
    /// The OtgPreffix spelling matches the Config member it writes.
    /// </summary>
    public string OtgPreffix
    {
        get => _otgPrefix;
        set
        {
            SetProperty(ref _otgPrefix, value);
            Config.OtgPreffix = value;
        }
    }
    
    public string OtgSuffix
    {
        get => _otgSuffix;
        set
        {
            SetProperty(ref _otgSuffix, value);
            Config.OtgSuffix = value;
        }
    }
    #endregion

    /// <summary>
    /// The assignment order does not matter, because each property copies one independent Config
    /// value.
    /// </summary>
    public OperatorSettingsPageModel() : base("Ustawienia operatora")
    { 
        CzyDzwiek = Config.CzyDzwiek;
        Glosnosc = Config.Glosnosc;
        SynchronizeBaseLinker = Config.SynchronizeBaseLinker;
        DownloadImages = Config.DownloadImages;
        CameraScan = Config.CameraScan;
        OtgScan = Config.OtgScan;
        OtgPreffix = Config.OtgPreffix;    
        OtgSuffix = Config.OtgSuffix;
    }
    
    
}
