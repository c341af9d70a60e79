using System.Windows;
using Wpf.Ui.Controls;
using Wpf.Ui.Controls.Interfaces;

namespace TelbeRia.Services;

/// <summary>
/// Shows messages in the dialog control that the main window hosts.
/// </summary>
public class DialogService
{
    /// <summary>
    /// Set by the main window once its dialog control exists.
    /// </summary>
    public Dialog? Dialog { get; set; }

    public async Task<IDialogControl.ButtonPressed> ShowDialog(DialogParameter parameter)
    {
        Dialog!.ButtonLeftName = parameter.LeftButtonText;
        Dialog.ButtonRightName = parameter.RightButtonText ?? string.Empty;
        Dialog.ButtonRightVisibility = parameter.ShowRightButton ? Visibility.Visible : Visibility.Collapsed;
        return await Dialog.ShowAndWaitAsync(parameter.Title, parameter.Message, true);
    }
}
