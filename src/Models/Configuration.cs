/*
 * Holds the saved settings as reactive properties: setting one of the four scalar values raises
 * PropertyChanged only when the value differs. The browser configs and the name filter are plain
 * auto-properties, so changes inside them are raised by their own objects, not by this one. Clone
 * goes through JSON, so a property the serializer skips is not carried into a copy.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using ReactiveUI;

namespace TelbeRia.Models;

/// <summary>
/// The settings saved to the settings file.
/// </summary>
public class Configuration : ReactiveObject, ICloneable
{
    #region Fields

    /// <summary>
    /// These values are the first-start defaults. They also fill any property a settings file
    /// lacks, because the JSON reader starts from a new instance.
    /// </summary>
    private Languages language = Languages.English;
    private Browsers lastUsedBrowser = Browsers.Default;
    private bool autoLaunchBrowser = true;
    private string emergencyAccessCode = string.Empty;

    #endregion

    #region Properties

    public Languages Language
    {
        get => language;
        set => this.RaiseAndSetIfChanged(ref language, value);
    }

    public Browsers LastUsedBrowser
    {
        get => lastUsedBrowser;
        set => this.RaiseAndSetIfChanged(ref lastUsedBrowser, value);
    }

    public bool AutoLaunchBrowser
    {
        get => autoLaunchBrowser;
        set => this.RaiseAndSetIfChanged(ref autoLaunchBrowser, value);
    }

    public string EmergencyAccessCode
    {
        get => emergencyAccessCode;
        set => this.RaiseAndSetIfChanged(ref emergencyAccessCode, value);
    }

    /// <summary>
    /// Edge, Chrome and Firefox start with AutoDetect on, so a new configuration uses their
    /// detected paths. The custom browser starts with it off and uses its chosen Path.
    /// </summary>
    public BrowserConfig EdgeConfig { get; set; } = new() { AutoDetect = true };
    public BrowserConfig ChromeConfig { get; set; } = new() { AutoDetect = true };
    public BrowserConfig FirefoxConfig { get; set; } = new() { AutoDetect = true };
    public BrowserConfig CustomConfig { get; set; } = new();

    /// <summary>
    /// An empty list shows every reader.
    /// </summary>
    public ObservableCollection<DeviceName> ShowOnlyDevicesUsingTheseNames { get; set; } = new();

    #endregion

    /// <summary>
    /// A deep copy, made through the same JSON form the settings file uses.
    /// </summary>
    public object Clone() => JsonSerializer.Deserialize<Configuration>(JsonSerializer.Serialize(this))!;
}
