using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using TelbeRia.Abstrac.ViewModels;

namespace TelbeRia.Services;

/// <summary>
/// The one router the main window shows, and the title of the page it shows.
/// </summary>
public class NavigationService : ReactiveObject
{
    private readonly ObservableAsPropertyHelper<string> currentPageTitle;

    public RoutingState Router { get; } = new();

    /// <summary>
    /// Shows a page. A push, unlike NavigateAndReset, fires the old page's
    /// WhenNavigatingFromObservable, which the monitor page needs to close its port.
    /// </summary>
    public ReactiveCommand<IRoutableViewModel, Unit> Navigate { get; }

    public string CurrentPageTitle => currentPageTitle.Value;

    public NavigationService()
    {
        Navigate = ReactiveCommand.CreateFromObservable<IRoutableViewModel, Unit>(page =>
            Router.Navigate.Execute(page).Select(_ => Unit.Default));

        currentPageTitle = Router.CurrentViewModel
            .Select(page => (page as ViewModel)?.PageTitle ?? string.Empty)
            .ToProperty(this, nameof(CurrentPageTitle), string.Empty);
    }
}
