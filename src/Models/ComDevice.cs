namespace TelbeRia.Models;

/// <summary>
/// A serial reader found on this computer.
/// </summary>
public class ComDevice
{
    /// <summary>
    /// The friendly name Windows gives the port, such as "USB-SERIAL CH340 (COM5)".
    /// </summary>
    public string DeviceName { get; init; } = string.Empty;

    public string PortName { get; init; } = string.Empty;

    /// <summary>
    /// The lines the reader sends; null while the port is not open.
    /// </summary>
    public IObservable<string>? DataStream { get; set; }

    public Action? Close { get; set; }
}
