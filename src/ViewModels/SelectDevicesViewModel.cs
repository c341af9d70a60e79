/*
 * Backs the device selection page. It shows the reader service's device list, tracks the selected
 * device, and offers a connect command that opens a new monitor page for that device. The command
 * is enabled only while a device is selected.
 */
using TelbeRia.Abstrac.ViewModels;
using TelbeRia.Models;
using TelbeRia.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;

namespace TelbeRia.ViewModels;

/// <summary>
/// Select devices view model.
/// </summary>
public class SelectDevicesViewModel : ViewModel, IActivatableViewModel
{
    #region Services

    private readonly NavigationService navigationService;
    private readonly NfcReaderService nfcReaderService;
    private readonly SettingService settingService;

    #endregion Services

    #region Properties

    [Reactive]
    public ComDevice? SelectedDevice { get; set; }

    /// <summary>
    /// Reads through to the reader service on each access instead of keeping its own list.
    /// </summary>
    public ObservableCollection<ComDevice> DevicesList => nfcReaderService.DevicesList;

    #endregion Properties

    #region Commands

    public ReactiveCommand<Unit, Unit> ConnectDeviceCommand { get; private set; }

    #endregion

    public ViewModelActivator Activator { get; } = new();
    public override string PageTitle { get; protected set; } = "Select compatible NFC readers";

    #region Routing

    public string UrlPathSegment => "nfcreader";
    public IScreen HostScreen { get; }

    #endregion

    public SelectDevicesViewModel(IScreen? screen = null, NavigationService? navigationService = null, NfcReaderService? nfcReaderService = null, SettingService? settingService = null)
    {
        HostScreen = screen ?? Locator.Current.GetService<IScreen>()!;
        this.settingService = settingService ?? Locator.Current.GetService<SettingService>()!;
        this.navigationService = navigationService ?? Locator.Current.GetService<NavigationService>()!;
        this.nfcReaderService = nfcReaderService ?? Locator.Current.GetService<NfcReaderService>()!;

        // The null-forgiving use of SelectedDevice relies on the can-execute stream, which enables
        // the command only when a device is selected. The monitor page built here tries to open
        // the port in its own constructor.
        ConnectDeviceCommand = ReactiveCommand.CreateFromObservable(() => this.navigationService.Navigate.Execute(new MonitorDeviceViewModel(SelectedDevice!)), this.WhenAnyValue(vm => vm.SelectedDevice).Select(comPort => comPort is not null));

        // Subscribing keeps navigation errors away from ReactiveUI's default exception handler;
        // this handler does nothing with them.
        ConnectDeviceCommand.ThrownExceptions.Subscribe(ex =>
        {
        });
    }
}
