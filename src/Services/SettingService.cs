using System.IO;
using System.Text.Json;
using TelbeRia.Models;

namespace TelbeRia.Services;

/// <summary>
/// Holds the live settings and keeps them in a JSON file in the user's application data folder.
/// </summary>
public class SettingService
{
    #region Properties

    public Configuration Configuration { get; private set; }

    public List<Languages> SupportedLanguages { get; } = new() { Languages.English, Languages.Thai };

    public string SettingFilePath { get; }

    #endregion

    public SettingService(string? settingFilePath = null)
    {
        SettingFilePath = settingFilePath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TelbeRia", "setting.json");

        // The first start has no file yet and runs on the defaults.
        Configuration = File.Exists(SettingFilePath)
            ? JsonSerializer.Deserialize<Configuration>(File.ReadAllText(SettingFilePath)) ?? new Configuration()
            : new Configuration();
    }

    /// <summary>
    /// Takes a copy, so the settings page can go on editing its own without touching the live one.
    /// </summary>
    public void ApplySetting(Configuration configuration) => Configuration = (Configuration)configuration.Clone();

    public async Task SaveSetting()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingFilePath)!);
        await File.WriteAllTextAsync(SettingFilePath, JsonSerializer.Serialize(Configuration));
    }

    public void SaveSettingBlocking()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingFilePath)!);
        File.WriteAllText(SettingFilePath, JsonSerializer.Serialize(Configuration));
    }
}
