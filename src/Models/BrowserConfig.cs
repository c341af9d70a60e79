using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using ReactiveUI;

namespace TelbeRia.Models;

/// <summary>
/// Where one browser is found: a detected path while AutoDetect is on, else the chosen one.
/// </summary>
public class BrowserConfig : ReactiveObject
{
    #region Fields

    private string path = string.Empty;
    private bool autoDetect;
    private string autoDetectedPath = string.Empty;

    #endregion

    #region Properties

    public string Path
    {
        get => path;
        set => SetAndRaisePathToUse(ref path, value);
    }

    public bool AutoDetect
    {
        get => autoDetect;
        set => SetAndRaisePathToUse(ref autoDetect, value);
    }

    public string AutoDetectedPath
    {
        get => autoDetectedPath;
        set => SetAndRaisePathToUse(ref autoDetectedPath, value);
    }

    [JsonIgnore]
    public string PathToUse => AutoDetect ? AutoDetectedPath : Path;

    /// <summary>
    /// Read from the disk each time, so a browser removed since it was chosen counts as missing.
    /// </summary>
    [JsonIgnore]
    public bool IsAvailable => File.Exists(PathToUse);

    #endregion

    // PathToUse and IsAvailable follow the three stored values, so each change announces them too.
    private void SetAndRaisePathToUse<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        this.RaiseAndSetIfChanged(ref field, value, propertyName);
        this.RaisePropertyChanged(nameof(PathToUse));
        this.RaisePropertyChanged(nameof(IsAvailable));
    }
}
