using TelbeRia.ViewModels;

namespace TelbeRia.Abstrac.ViewModels;

/// <summary>
/// The base of the pages the main window routes to.
/// </summary>
public abstract class ViewModel : RoutableViewModel
{
    public virtual string PageTitle { get; protected set; } = string.Empty;
}
