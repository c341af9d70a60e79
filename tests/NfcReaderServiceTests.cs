/*
 * Drives NfcReaderService against a pseudo-terminal that stands in for a reader. Lines split
 * across reads must reach both subscribers whole, and closing must free the port. A device change
 * must close a reader whose port is absent, opening a missing port must throw, and the name filter
 * must follow its rules.
 */
using System.Collections.Concurrent;
using System.IO.Ports;
using TelbeRia.Models;
using TelbeRia.Services;
using Xunit;

namespace TelbeRia.Tests;

public class NfcReaderServiceTests : IDisposable
{
    /// <summary>
    /// This file is never created, so each SettingService starts from the defaults.
    /// </summary>
    private readonly string settingFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly PseudoTerminal reader = new();

    public void Dispose() => reader.Dispose();

    private (NfcReaderService Service, ComDevice Device) OpenReader()
    {
        var service = new NfcReaderService(new SettingService(settingFilePath));
        var device = new ComDevice { DeviceName = "USB-SERIAL CH340", PortName = reader.SlaveName };
        service.Open(device);
        return (service, device);
    }

    [Fact]
    public void Open_HandsEveryLineToEachSubscriber_AndCloseClosesThePort()
    {
        var (_, device) = OpenReader();
        var monitorPage = new ConcurrentQueue<string>();
        var monitorViewModel = new ConcurrentQueue<string>();
        // There are two subscribers to the one stream, and each must receive both lines.
        device.DataStream!.Subscribe(monitorPage.Enqueue);
        device.DataStream!.Subscribe(monitorViewModel.Enqueue);

        // The second scan arrives in two reads, as a slow reader sends it.
        reader.Write("https://example.com/tag?u=04A1B2\r\nhttps://example.com/t");
        reader.Write("ag?u=04C3D4\r\n");

        // The lines come from the port's event thread, not from inside Write, so the test waits up
        // to five seconds for them.
        Assert.True(SpinWait.SpinUntil(() => monitorPage.Count == 2 && monitorViewModel.Count == 2, 5000));
        string[] scans = ["https://example.com/tag?u=04A1B2", "https://example.com/tag?u=04C3D4"];
        // Open splits on newline only, so each line keeps its carriage return. The first read
        // gives the first scan plus a carriage return and holds the partial second scan; the
        // second read completes that scan and leaves an empty tail. Trim drops the carriage
        // returns.
        Assert.Equal(scans, monitorPage.Select(line => line.Trim()));
        Assert.Equal(scans, monitorViewModel.Select(line => line.Trim()));

        device.Close!();
        Assert.Null(device.DataStream);
        // The port is held exclusively while open, so only a closed one can be opened again.
        using var reopened = new SerialPort(reader.SlaveName);
        reopened.Open();
    }

    [Fact]
    public void NotifyDeviceChange_ClosesAReaderWhosePortIsGone_ThenSignals()
    {
        // A pseudo-terminal is not among the serial ports present, as an unplugged reader is not.
        var (service, device) = OpenReader();
        var signalled = false;
        service.DeviceChanged.Subscribe(_ => signalled = true);

        // The pseudo-terminal's name is not among SerialPort.GetPortNames, so the open reader is
        // closed, setting DataStream to null, before DeviceChanged fires.
        service.NotifyDeviceChange();

        Assert.Null(device.DataStream);
        Assert.True(signalled);
    }

    [Fact]
    public void Open_ThrowsForAPortThatDoesNotExist()
    {
        var service = new NfcReaderService(new SettingService(settingFilePath));

        // This accepts whatever exception type SerialPort.Open raises for the missing path.
        Assert.ThrowsAny<Exception>(() => service.Open(new ComDevice { PortName = "/dev/no-such-reader" }));
    }

    [Fact]
    public void NameFilter_EmptyShowsAll_BlankMatchesNothing_ElseNameMustContainAnEntry()
    {
        Assert.True(NfcReaderService.IsShown("USB-SERIAL CH340 (COM5)", []));
        // A whitespace entry is skipped; as the only entry it leaves nothing to match, though the
        // filter is not empty.
        Assert.False(NfcReaderService.IsShown("USB-SERIAL CH340 (COM5)", [" "]));
        // Matching ignores case, so ch340 matches CH340, and one matching entry is enough.
        Assert.True(NfcReaderService.IsShown("USB-SERIAL CH340 (COM5)", ["PL2303", "ch340"]));
        Assert.False(NfcReaderService.IsShown("Communications Port (COM1)", ["PL2303", "CH340"]));
    }
}
