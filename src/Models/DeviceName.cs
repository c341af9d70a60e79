using ReactiveUI;

namespace TelbeRia.Models;

/// <summary>
/// One entry of the readers' name filter; a reader is listed when its name contains Name.
/// </summary>
public class DeviceName : ReactiveObject
{
    private string name = string.Empty;

    public string Name
    {
        get => name;
        set => this.RaiseAndSetIfChanged(ref name, value);
    }
}
