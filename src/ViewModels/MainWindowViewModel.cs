/*
 * Acts as the application's root screen. It registers itself with the Splat locator as the IScreen
 * that page view models fall back to, exposes the navigation service's router, and offers commands
 * that open new select-devices, settings and about pages. The current page title is mirrored from
 * the navigation service onto the UI thread. A window procedure hook forwards WM_DEVICECHANGE
 * messages to the NFC reader service.
 */
using TelbeRia.Services;
using TelbeRia.Strings;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;
using Splat;
using System.Reactive;
using System.Reflection;

namespace TelbeRia.ViewModels;
public class MainWindowViewModel : ReactiveObject, IScreen
{
    #region Services

    private readonly NavigationService navigationService;
    private readonly NfcReaderService nfcReaderService;

    #endregion

    public RoutingState Router => navigationService.Router;
    public string Title;

    #region Constructor

    public MainWindowViewModel(NavigationService? navigationService = null, NfcReaderService? nfcReaderService = null)
    {
        // This is registered before any page view model is created, because pages built without a
        // screen argument look up IScreen from the locator in their constructors.
        Locator.CurrentMutable.RegisterConstant<IScreen>(this);

        this.navigationService = navigationService ?? Locator.Current.GetService<NavigationService>()!;
        this.nfcReaderService = nfcReaderService ?? Locator.Current.GetService<NfcReaderService>()!;

        // Each execution builds a new page view model, so returning to a page starts from fresh
        // state rather than reusing the earlier instance.
        NavigateToSelectDevicesPage = ReactiveCommand.CreateFromObservable(() => this.navigationService.Navigate.Execute(new SelectDevicesViewModel()));
        NavigateToSettingPage = ReactiveCommand.CreateFromObservable(() => this.navigationService.Navigate.Execute(new SettingViewModel()));
        NavigateToAboutPage = ReactiveCommand.CreateFromObservable(() => this.navigationService.Navigate.Execute(new AboutViewModel()));

        this.WhenAnyValue(vm => vm.navigationService.CurrentPageTitle)
            .ToPropertyEx(this, v=>v.CurrentPageTitle, scheduler: RxApp.MainThreadScheduler);

        // The title is composed once; with no entry assembly, the version part interpolates as
        // empty text.
        Title = $"{ApplicationString.RenveRia_NFC_Reader} {Assembly.GetEntryAssembly()?.GetName().Version}";
    }

    #endregion

    #region Commands

    public ReactiveCommand<Unit, Unit> NavigateToSelectDevicesPage { get; }
    public ReactiveCommand<Unit, Unit> NavigateToSettingPage { get; }
    public ReactiveCommand<Unit, Unit> NavigateToAboutPage { get; }

    #endregion

    [ObservableAsProperty] public string CurrentPageTitle { get; }

    private const int WM_DEVICECHANGE = 0x0219;
    /// <summary>
    /// Exceptions from the reader service are logged rather than allowed to escape into the message
    /// loop. The handled flag is never set, so other hooks and default processing still receive the
    /// message.
    /// </summary>
    public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == WM_DEVICECHANGE)
        {
            try
            {
                nfcReaderService.NotifyDeviceChange();
            }
            catch (Exception e)
            {
                this.Log().Error(e);
            }
        }

        return IntPtr.Zero;
    }
}
