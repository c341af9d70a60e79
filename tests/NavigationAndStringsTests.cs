/*
 * Checks that NavigationService shows a pushed page and its title and signals the page being left.
 * Also checks DialogParameter's button defaults and that the Thai UI culture gives the Thai
 * strings.
 */
using System.Globalization;
using ReactiveUI;
using Splat;
using TelbeRia.Services;
using TelbeRia.Strings;
using TelbeRia.ViewModels;
using Xunit;

namespace TelbeRia.Tests;

public class NavigationServiceTests
{
    private sealed class MainScreen(RoutingState router) : IScreen
    {
        public RoutingState Router { get; } = router;
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh router, and the
    /// constructor registers a screen over it in the shared Splat locator.
    /// </summary>
    private readonly NavigationService navigationService = new();

    // The pages find the main window's screen through Splat, as they do in the program.
    public NavigationServiceTests() => Locator.CurrentMutable.RegisterConstant<IScreen>(new MainScreen(navigationService.Router));

    [Fact]
    public void Navigate_ShowsThePage_AndItsTitle()
    {
        var about = new AboutViewModel();

        navigationService.Navigate.Execute(about).Subscribe();

        Assert.Same(about, navigationService.Router.GetCurrentViewModel());
        // The title reaches CurrentPageTitle from the page's PageTitle, so this expects
        // AboutViewModel to set it to About.
        Assert.Equal("About", navigationService.CurrentPageTitle);
    }

    [Fact]
    public void NavigatingAway_FiresTheLeavingPagesWhenNavigatingFrom()
    {
        // The monitor page closes its port on this signal.
        IRoutableViewModel leaving = new AboutViewModel();
        navigationService.Navigate.Execute(leaving).Subscribe();
        var left = false;
        // This subscribes after the first push, so only the second push, which leaves this page,
        // can set left.
        leaving.WhenNavigatingFromObservable().Subscribe(_ => left = true);

        navigationService.Navigate.Execute(new AboutViewModel()).Subscribe();

        Assert.True(left);
    }
}

public class StringsTests
{
    [Fact]
    public void DialogParameter_FallsBackToOk_AndHidesABlankRightButton()
    {
        var error = new DialogParameter(ApplicationString.Error, "COM5 is in use");
        Assert.Equal("OK", error.LeftButtonText);
        Assert.False(error.ShowRightButton);

        // An empty left text is kept as given, not replaced by OK. A whitespace right text counts
        // as none, so it becomes null and the right button is hidden.
        var blank = new DialogParameter("Title", "Message", string.Empty, "  ");
        Assert.Equal(string.Empty, blank.LeftButtonText);
        Assert.False(blank.ShowRightButton);
        Assert.Null(blank.RightButtonText);

        var retry = new DialogParameter("Title", "Message", RightButtonText: "Retry");
        Assert.True(retry.ShowRightButton);
    }

    [Fact]
    public void ThaiCulture_GivesTheThaiText()
    {
        // The UI culture is shared state, so it is restored in finally even when an assertion
        // fails.
        var previous = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("th-TH");
            Assert.Equal("ตกลง", ApplicationString.Ok);
            Assert.Equal("บันทึกสำเร็จ", SettingStrings.Successful);
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }
}
