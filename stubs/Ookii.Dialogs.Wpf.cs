// Stand-in for the Ookii.Dialogs.Wpf package, which this machine's NuGet does not serve. It hands
// on to WPF's own file dialog. Windows builds reference the real package.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf;

public class VistaOpenFileDialog
{
    private readonly OpenFileDialog dialog = new();

    public string Filter
    {
        get => dialog.Filter;
        set => dialog.Filter = value;
    }

    public string FileName => dialog.FileName;

    public bool? ShowDialog() => dialog.ShowDialog();
}
