using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Management;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ReactiveUI;
using Splat;
using TelbeRia.Models;

namespace TelbeRia.Services;

/// <summary>
/// Lists the serial readers present and reads the lines an opened one sends.
/// </summary>
public class NfcReaderService
{
    #region Services

    private readonly SettingService settingService;

    #endregion

    private readonly Subject<Unit> deviceChanged = new();
    private ComDevice? openDevice;

    #region Properties

    public ObservableCollection<ComDevice> DevicesList { get; } = new();

    /// <summary>
    /// Emits after each device change has been handled.
    /// </summary>
    public IObservable<Unit> DeviceChanged => deviceChanged.AsObservable();

    #endregion

    public NfcReaderService(SettingService? settingService = null)
    {
        this.settingService = settingService ?? Locator.Current.GetService<SettingService>()!;
        _ = PopulateSerialPort();
    }

    /// <summary>
    /// Refills DevicesList with the readers whose name passes the filter of the settings. WMI is
    /// asked off the UI thread; only the list itself is changed on it.
    /// </summary>
    public async Task PopulateSerialPort()
    {
        var filter = settingService.Configuration.ShowOnlyDevicesUsingTheseNames.Select(n => n.Name).ToList();
        var devices = await Task.Run(() => FindSerialDevices().Where(d => IsShown(d.DeviceName, filter)).ToList());
        await Observable.Start(() =>
        {
            DevicesList.Clear();
            foreach (var device in devices)
            {
                DevicesList.Add(device);
            }
        }, RxApp.MainThreadScheduler);
    }

    /// <summary>
    /// Opens the reader's port, or throws why it can't. DataStream becomes one shared stream, so
    /// every subscriber sees every line.
    /// </summary>
    public void Open(ComDevice device)
    {
        var port = new SerialPort(device.PortName);
        port.Open();

        var lines = new Subject<string>();
        var unfinishedLine = string.Empty;
        port.DataReceived += (_, _) =>
        {
            // One read may hold part of a line or several lines; the unfinished tail waits for the
            // next read.
            var parts = (unfinishedLine + port.ReadExisting()).Split('\n');
            unfinishedLine = parts[^1];
            foreach (var line in parts[..^1])
            {
                lines.OnNext(line);
            }
        };

        // Lines arrive on the port's own thread; the monitor page's properties are bound to views.
        device.DataStream = lines.ObserveOn(RxApp.MainThreadScheduler);
        device.Close = () =>
        {
            port.Close();
            device.DataStream = null;
            lines.OnCompleted();
        };
        openDevice = device;
    }

    /// <summary>
    /// Called on each Windows device change: closes the open reader if it was unplugged, then
    /// refreshes the list.
    /// </summary>
    public void NotifyDeviceChange()
    {
        if (openDevice is not null && !SerialPort.GetPortNames().Contains(openDevice.PortName))
        {
            openDevice.Close?.Invoke();
            openDevice = null;
        }

        _ = PopulateSerialPort();
        deviceChanged.OnNext(Unit.Default);
    }

    /// <summary>
    /// An empty filter shows every reader; a blank entry matches none.
    /// </summary>
    internal static bool IsShown(string deviceName, IReadOnlyCollection<string> filter) =>
        filter.Count == 0 || filter.Any(name => !string.IsNullOrWhiteSpace(name) && deviceName.Contains(name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Pairs each port present with the friendly name WMI gives it, such as
    /// "USB-SERIAL CH340 (COM5)".
    /// </summary>
    private static IEnumerable<ComDevice> FindSerialDevices()
    {
        using var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_PnPEntity WHERE PNPClass = 'Ports'");
        var friendlyNames = searcher.Get().Cast<ManagementBaseObject>().Select(o => o["Name"]?.ToString() ?? string.Empty).ToList();

        return SerialPort.GetPortNames().Select(port => new ComDevice
        {
            PortName = port,
            DeviceName = friendlyNames.FirstOrDefault(name => name.Contains($"({port})")) ?? port
        }).ToList();
    }
}
