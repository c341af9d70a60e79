/*
 * Checks that settings survive a save and a fresh SettingService. Also checks that the settings
 * page's clone stays apart from the live settings until ApplySetting copies it, and that
 * BrowserConfig picks its path by AutoDetect and reads availability from the disk.
 */
using TelbeRia.Models;
using TelbeRia.Services;
using Xunit;

namespace TelbeRia.Tests;

public class SettingServiceTests
{
    /// <summary>
    /// This random folder does not exist yet, so the first SettingService uses the defaults and
    /// SaveSetting must create the folder.
    /// </summary>
    private readonly string settingFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "setting.json");

    [Fact]
    public async Task SavedSettings_AreReadBackAtTheNextStart()
    {
        var firstRun = new SettingService(settingFilePath);
        Assert.Equal(Languages.English, firstRun.Configuration.Language);
        Assert.Empty(firstRun.Configuration.ShowOnlyDevicesUsingTheseNames);

        var edited = (Configuration)firstRun.Configuration.Clone();
        edited.Language = Languages.Thai;
        edited.EmergencyAccessCode = "1234";
        edited.CustomConfig.Path = @"C:\Browsers\custom.exe";
        edited.ShowOnlyDevicesUsingTheseNames.Add(new DeviceName { Name = "CH340" });
        // ApplySetting stores a clone of edited, so the live settings hold their own objects from
        // here on.
        firstRun.ApplySetting(edited);
        await firstRun.SaveSetting();
        // The exit path writes synchronously over what Save wrote.
        firstRun.Configuration.LastUsedBrowser = Browsers.Firefox;
        firstRun.SaveSettingBlocking();

        var nextRun = new SettingService(settingFilePath).Configuration;
        Assert.Equal(Languages.Thai, nextRun.Language);
        Assert.Equal("1234", nextRun.EmergencyAccessCode);
        Assert.Equal(@"C:\Browsers\custom.exe", nextRun.CustomConfig.Path);
        Assert.Equal("CH340", Assert.Single(nextRun.ShowOnlyDevicesUsingTheseNames).Name);
        Assert.Equal(Browsers.Firefox, nextRun.LastUsedBrowser);
    }

    [Fact]
    public void EditsToTheSettingsPageCopy_ReachTheLiveSettingsOnlyThroughApplySetting()
    {
        var service = new SettingService(settingFilePath);
        var pageCopy = (Configuration)service.Configuration.Clone();

        pageCopy.EmergencyAccessCode = "1234";
        pageCopy.EdgeConfig.Path = @"C:\Edge\msedge.exe";
        pageCopy.ShowOnlyDevicesUsingTheseNames.Add(new DeviceName { Name = "CH340" });
        // The clone is deep: the nested BrowserConfig and the filter entries are new objects, so
        // these edits stay on the copy.
        Assert.Equal(string.Empty, service.Configuration.EmergencyAccessCode);
        Assert.Equal(string.Empty, service.Configuration.EdgeConfig.Path);
        Assert.Empty(service.Configuration.ShowOnlyDevicesUsingTheseNames);

        service.ApplySetting(pageCopy);
        // These edits come after ApplySetting, which stored its own clone, so the live settings
        // keep CH340 and the Edge path.
        pageCopy.ShowOnlyDevicesUsingTheseNames[0].Name = "PL2303";
        pageCopy.EdgeConfig.Path = string.Empty;

        Assert.Equal("1234", service.Configuration.EmergencyAccessCode);
        Assert.Equal(@"C:\Edge\msedge.exe", service.Configuration.EdgeConfig.Path);
        Assert.Equal("CH340", service.Configuration.ShowOnlyDevicesUsingTheseNames[0].Name);
    }

    [Fact]
    public void BrowserPath_FollowsAutoDetect_AndIsAvailableOnlyWhenTheFileExists()
    {
        // GetTempFileName creates an empty file, so File.Exists holds for this path.
        var installed = Path.GetTempFileName();
        // AutoDetect is off by default, so PathToUse starts as Path, the existing file.
        var browser = new BrowserConfig { Path = installed, AutoDetectedPath = installed + ".missing" };
        var changed = new List<string?>();
        browser.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        Assert.Equal(installed, browser.PathToUse);
        Assert.True(browser.IsAvailable);

        browser.AutoDetect = true;
        Assert.Equal(installed + ".missing", browser.PathToUse);
        Assert.False(browser.IsAvailable);
        // SetAndRaisePathToUse also raises IsAvailable when AutoDetect changes, so bound views
        // read the disk again.
        Assert.Contains(nameof(BrowserConfig.IsAvailable), changed);

        browser.AutoDetectedPath = installed;
        Assert.True(browser.IsAvailable);
    }
}
