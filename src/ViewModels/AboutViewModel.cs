/*
 * Supplies the about page with a fixed title, its routing segment, its host screen and the entry
 * assembly's version, which is read once at construction.
 */
using TelbeRia.Abstrac.ViewModels;
using ReactiveUI;
using Splat;
using System.Reflection;

namespace TelbeRia.ViewModels;

public class AboutViewModel : ViewModel
{
    #region Routing

    public string UrlPathSegment => "about";
    public IScreen HostScreen { get; }

    #endregion

    public override string PageTitle { get; protected set; } = "About";

    public Version? Version { get; private set; }
    public string Windows7 { get; private set; } = string.Empty;
    public ViewModelActivator Activator { get; } = new();

    public AboutViewModel(IScreen? screen = null)
    {
        HostScreen = screen ?? Locator.Current.GetService<IScreen>()!;
        // Version stays null when there is no entry assembly, and the null-conditional keeps
        // construction from throwing.
        Version = Assembly.GetEntryAssembly()?.GetName().Version;
    }
}
