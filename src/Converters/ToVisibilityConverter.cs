using System.Windows;
using TelbeRia.Strings;

namespace TelbeRia.Converters;

/// <summary>
/// Selectors for OneWayBind and Select; a blank path counts as none.
/// </summary>
public static class ToVisibilityConverter
{
    public static Visibility TrueToVisible(bool value) => value ? Visibility.Visible : Visibility.Collapsed;

    public static Visibility FalseToVisible(bool value) => value ? Visibility.Collapsed : Visibility.Visible;

    public static Visibility NotNullToVisible(string? path) => string.IsNullOrWhiteSpace(path) ? Visibility.Collapsed : Visibility.Visible;

    public static Visibility NotNullToCollapsed(string? path) => string.IsNullOrWhiteSpace(path) ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Where no browser was detected, scans open in the Windows default browser instead.
    /// </summary>
    public static string NotNullToText(string? path) => string.IsNullOrWhiteSpace(path) ? SettingStrings.WindowsDefaultBrowser : path;
}
