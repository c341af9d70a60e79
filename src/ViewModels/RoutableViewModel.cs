/*
 * Base for routed view models: each instance reports the path segment "Child" and takes its host
 * screen from the argument, or from the locator's IScreen when none is given.
 */
using ReactiveUI;
using Splat;

namespace TelbeRia.ViewModels;

public class RoutableViewModel : ReactiveObject, IRoutableViewModel
{
    public string? UrlPathSegment { get; } = "Child";
    public IScreen HostScreen { get; }

    protected RoutableViewModel() : this(Locator.Current.GetService<IScreen>())
    {
    }

    protected RoutableViewModel(IScreen? screen = null) => HostScreen = screen ?? Locator.Current.GetService<IScreen>()!;
}
