/*
 * Drives the page for one connected reader. Construction fills the browser list from configuration
 * and immediately tries to open the device's port, showing any failure in a dialog. While the page
 * is active, each text item from the device stream is parsed as an http or https URL and its u
 * query value is exposed as the last read UUID. When auto-launch is on, the URL is opened in the
 * chosen browser, with the emergency access code added when requested. Leaving the page closes the
 * device, and a device change while the device has no data stream returns to device selection.
 */
using TelbeRia.Abstrac.ViewModels;
using TelbeRia.Models;
using TelbeRia.Services;
using TelbeRia.Strings;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Web;
using System.Windows;

namespace TelbeRia.ViewModels;

public class MonitorDeviceViewModel : ViewModel, IActivatableViewModel
{
    #region Services

    private readonly NfcReaderService nfcReaderService;
    private readonly SettingService settingService;
    private readonly NavigationService navigationService;
    private readonly DialogService dialogService;
    /// <summary>
    /// Configuration is read through on every access, so the browser and auto-launch setters below
    /// write straight into the configuration object held by the setting service.
    /// </summary>
    private Configuration Configuration => settingService.Configuration;

    #endregion Services

    #region Properties

    public Browsers SelectedBrowser
    {
        get => Configuration.LastUsedBrowser;
        set => Configuration.LastUsedBrowser = value;
    }

    /// <summary>
    /// The list starts with Default. The constructor appends Edge, Chrome and Firefox when their
    /// configuration reports them available, and appends Custom when a custom path is set.
    /// </summary>
    public ObservableCollection<Browsers> AvailableBrowsers = 
        new()
        {
            Browsers.Default
        };

    public bool AutoLaunchBrowser
    {
        get => Configuration.AutoLaunchBrowser;
        set => Configuration.AutoLaunchBrowser = value;
    }

    /// <summary>
    /// This choice lives only on this view model, unlike the browser settings, and starts as false.
    /// </summary>
    [Reactive]
    public bool UseEmergencyAccess { get; set; }

    public string EmergencyAccessCode => Configuration.EmergencyAccessCode;

    /// <summary>
    /// Gets the device.
    /// </summary>
    public ComDevice Device { get; }

    #endregion Properties

    #region Commands

    /// <summary>
    /// Gets the DisconnectDevice command.
    /// </summary>
    public ReactiveCommand<Unit, Unit> DisconnectDevice { get; private set; }

    public ReactiveCommand<Unit, Unit> CopyUuidCommand { get; private set; }

    public ReactiveCommand<Unit, Unit> OpenPortCommand { get; private set; }

    #endregion Commands

    public override string PageTitle => Device.DeviceName;

    #region Routing

    public string UrlPathSegment => "MonitorNFCReader";
    public IScreen HostScreen { get; }
    [ObservableAsProperty]
    public string? LastReadUuid { get; }

    public ViewModelActivator Activator { get; } = new();

    #endregion

    public MonitorDeviceViewModel(ComDevice device, IScreen? screen = null, SettingService? settingService = null, NavigationService? navigationService = null, DialogService dialogService = null!, NfcReaderService nfcReaderService = null!)
    {
        Device = device;
        HostScreen = screen ?? Locator.Current.GetService<IScreen>()!;

        #region Dependency Injection

        this.nfcReaderService = nfcReaderService ?? Locator.Current.GetService<NfcReaderService>()!;
        this.settingService = settingService ?? Locator.Current.GetService<SettingService>()!;
        this.navigationService = navigationService ?? Locator.Current.GetService<NavigationService>()!;
        this.dialogService = dialogService ?? Locator.Current.GetService<DialogService>()!;

        #endregion Dependency Injection

        // Configuration dereferences settingService, so these checks must run after the services
        // are resolved above.
        if (Configuration.EdgeConfig.IsAvailable)
        {
            AvailableBrowsers.Add(Browsers.Edge);
        }

        if (Configuration.ChromeConfig.IsAvailable)
        {
            AvailableBrowsers.Add(Browsers.Chrome);
        }

        if (Configuration.FirefoxConfig.IsAvailable)
        {
            AvailableBrowsers.Add(Browsers.Firefox);
        }

        if (!string.IsNullOrWhiteSpace(Configuration.CustomConfig.Path))
        {
            AvailableBrowsers.Add(Browsers.Custom);
        }

        OpenPortCommand = ReactiveCommand.Create(() =>
        {
            this.nfcReaderService.Open(Device);
        });

        // Errors from opening the port surface through ThrownExceptions instead of faulting the
        // command. They are logged and shown in a dialog on the dispatcher thread.
        OpenPortCommand.ThrownExceptions.ObserveOnDispatcher().Subscribe(async ex =>
        {
            this.Log().Error(ex);
            await this.dialogService.ShowDialog(new(ApplicationString.Error, ex.Message));
        });

        // The open command runs once during construction, so the port is opened as soon as the
        // page is created, before activation.
        Observable.Return(Unit.Default).InvokeCommand(OpenPortCommand);

        // This command only navigates; the device itself is closed by the navigating-from handler
        // registered in WhenActivated.
        DisconnectDevice = ReactiveCommand.CreateFromObservable(() => this.navigationService.Navigate.Execute(new SelectDevicesViewModel()));

        CopyUuidCommand = ReactiveCommand.Create(() =>
        {
            // Nothing is copied until a scan has produced a non-blank UUID.
            if (!string.IsNullOrWhiteSpace(LastReadUuid))
            {
                Clipboard.SetText(LastReadUuid);
            }
        });

        this.WhenActivated(d =>
        {
            // When DataStream is null, none of the scan handlers are subscribed. Publish and
            // RefCount share one parse of each item between the UUID property and the browser
            // launcher.
            var scannedUrlStream = Device.DataStream?.Select(s =>
                                                   {
                                                       if (!s.Trim().StartsWith("https://") && !s.Trim().StartsWith("http://"))
                                                       {
                                                           Uri.TryCreate("https://" + s.Trim(), UriKind.Absolute, out Uri? url);
                                                           return url;
                                                       }

                                                       // A value with another scheme, such as ftp, parses
                                                       // successfully but is removed by the http/https
                                                       // filter that follows.
                                                       Uri.TryCreate(s.Trim(), UriKind.Absolute, out var r);
                                                       return r;
                                                   })
                                                   .Where(url => url != null && (url.Scheme == Uri.UriSchemeHttps || url.Scheme == Uri.UriSchemeHttp))
                                                   .Select(u => u!)
                                                   .Publish()
                                                   .RefCount();


            if (scannedUrlStream != null)
            {
                // A URL with no u parameter sets LastReadUuid to an empty string, which the copy
                // command then ignores.
                scannedUrlStream.Select(uri => HttpUtility.ParseQueryString(uri.Query)["u"] ?? string.Empty)
                                .ToPropertyEx(this, v => v.LastReadUuid).DisposeWith(d);
            }

            // AutoLaunchBrowser is checked for each scan, so toggling it takes effect on the next
            // read without resubscribing.
            scannedUrlStream?.Where(_ => AutoLaunchBrowser)
                            .Subscribe(url =>
                            {
                                // Any launch failure is caught below and shown in a dialog, so
                                // this subscription keeps handling later scans.
                                try
                                {
                                    // The code goes out only over https, so it never travels in the clear.
                                    if (UseEmergencyAccess && !string.IsNullOrWhiteSpace(EmergencyAccessCode) && url.Scheme == Uri.UriSchemeHttps)
                                    {
                                        // The other query values are kept, access_code is added or
                                        // overwritten, and ToString re-encodes the whole query.
                                        var builder = new UriBuilder(url);
                                        var query = HttpUtility.ParseQueryString(builder.Query);

                                        query["access_code"] = EmergencyAccessCode;
                                        builder.Query = query.ToString();
                                        url = builder.Uri;
                                    }

                                    // AbsoluteUri gives the escaped form, which the browser cases
                                    // wrap in quotes so it is passed as one argument.
                                    var urlString = url.AbsoluteUri;

                                    // Edge, Chrome and Firefox start their configured PathToUse.
                                    // Custom starts the raw configured path. Default hands the URL
                                    // itself to the shell, which opens it with the system's
                                    // registered handler.
                                    switch (SelectedBrowser)
                                    {
                                        case Browsers.Edge:
                                            Process.Start(new ProcessStartInfo
                                            {
                                                FileName = Configuration.EdgeConfig.PathToUse,
                                                UseShellExecute = true,
                                                Arguments = $"\"{urlString}\""
                                            });
                                            break;

                                        case Browsers.Chrome:
                                            Process.Start(new ProcessStartInfo
                                            {
                                                FileName = Configuration.ChromeConfig.PathToUse,
                                                UseShellExecute = true,
                                                Arguments = $"\"{urlString}\""
                                            });
                                            break;

                                        case Browsers.Firefox:
                                            Process.Start(new ProcessStartInfo
                                            {
                                                FileName = Configuration.FirefoxConfig.PathToUse,
                                                UseShellExecute = true,
                                                Arguments = $"\"{urlString}\""
                                            });
                                            break;

                                        case Browsers.Custom:
                                            Process.Start(new ProcessStartInfo
                                            {
                                                FileName = Configuration.CustomConfig.Path,
                                                UseShellExecute = true,
                                                Arguments = $"\"{urlString}\""
                                            });
                                            break;

                                        case Browsers.Default:
                                            Process.Start(new ProcessStartInfo
                                            {
                                                FileName = urlString,
                                                UseShellExecute = true
                                            });
                                            break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.Log().Error(ex);
                                    // The dialog task is discarded rather than awaited because
                                    // this handler is synchronous.
                                    _ = this.dialogService.ShowDialog(new(ApplicationString.Error, ex.Message));
                                }
                            }).DisposeWith(d);

            // Closes the device whenever the user navigates away from this page, including through
            // the disconnect command.
            this.WhenNavigatingFromObservable()
                .Subscribe(_ => { Device.Close?.Invoke(); }).DisposeWith(d);

            // On each device change, a new device selection page is opened, but only when this
            // device's DataStream is null at that moment.
            this.nfcReaderService.DeviceChanged
                .Where(_ => Device.DataStream == null)
                .Select(_ => (IRoutableViewModel)new SelectDevicesViewModel())
                .InvokeCommand(this.navigationService.Navigate).DisposeWith(d);
        });
    }
}
