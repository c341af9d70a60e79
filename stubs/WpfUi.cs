// Stand-in for the WPF-UI 2.x package, which this machine's NuGet does not serve, so that the
// program builds on Linux. Windows builds reference the real package. Only the controls and
// members that src/ names, as plain subclasses of the matching WPF controls.
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls.Interfaces;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]
[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Markup")]

namespace Wpf.Ui.Controls
{
    public class UiWindow : Window
    {
    }

    public class TitleBar : Label
    {
        public string? Title
        {
            get => Content as string;
            set => Content = value;
        }
    }

    public class NavigationStore : ItemsControl
    {
        public ObservableCollection<object> Footer { get; } = new();
    }

    public class NavigationItem : System.Windows.Controls.Button
    {
    }

    public class Button : System.Windows.Controls.Button
    {
    }

    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    public class ToggleSwitch : CheckBox
    {
    }

    public class Card : ContentControl
    {
    }

    public class Hyperlink : System.Windows.Controls.Button
    {
        public string? NavigateUri { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (!string.IsNullOrWhiteSpace(NavigateUri))
            {
                Process.Start(new ProcessStartInfo(NavigateUri) { UseShellExecute = true });
            }
        }
    }

    /// <summary>
    /// Covers its host while shown, with the title, the message and up to two buttons.
    /// </summary>
    public class Dialog : ContentControl, IDialogControl
    {
        public string ButtonLeftName { get; set; } = "OK";
        public string ButtonRightName { get; set; } = string.Empty;
        public Visibility ButtonRightVisibility { get; set; } = Visibility.Visible;

        public Dialog() => Visibility = Visibility.Collapsed;

        public Task<IDialogControl.ButtonPressed> ShowAndWaitAsync(string title, string message, bool hideOnClick)
        {
            var pressed = new TaskCompletionSource<IDialogControl.ButtonPressed>();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(DialogButton(ButtonLeftName, IDialogControl.ButtonPressed.Left));
            buttons.Children.Add(DialogButton(ButtonRightName, IDialogControl.ButtonPressed.Right));
            buttons.Children[1].Visibility = ButtonRightVisibility;

            var body = new StackPanel();
            body.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.SemiBold });
            body.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            body.Children.Add(buttons);
            Content = body;
            Visibility = Visibility.Visible;
            return pressed.Task;

            System.Windows.Controls.Button DialogButton(string name, IDialogControl.ButtonPressed button)
            {
                var dialogButton = new System.Windows.Controls.Button { Content = name };
                dialogButton.Click += (_, _) =>
                {
                    if (hideOnClick) Visibility = Visibility.Collapsed;
                    pressed.TrySetResult(button);
                };
                return dialogButton;
            }
        }
    }
}

namespace Wpf.Ui.Controls.Interfaces
{
    public interface IDialogControl
    {
        public enum ButtonPressed
        {
            None,
            Left,
            Right
        }
    }
}

namespace Wpf.Ui.Appearance
{
    public enum BackgroundType
    {
        None,
        Mica
    }

    public enum ThemeType
    {
        Unknown,
        Dark,
        Light
    }

    /// <summary>
    /// The system's backdrop and accent colours belong to the Windows host; the stand-in leaves
    /// the window as it is.
    /// </summary>
    public static class Watcher
    {
        public static void Watch(Window window, BackgroundType backgroundEffect, bool updateAccents, bool forceBackground)
        {
        }
    }
}

namespace Wpf.Ui.Markup
{
    /// <summary>
    /// This stub sets no Source, so no theme resources load; the WPF-UI ThemesDictionary loads the
    /// chosen theme's resources.
    /// </summary>
    public class ThemesDictionary : ResourceDictionary
    {
        public ThemeType Theme { get; set; }
    }

    /// <summary>
    /// This stub loads nothing, whereas the WPF-UI ControlsDictionary brings in the library's
    /// control styles.
    /// </summary>
    public class ControlsDictionary : ResourceDictionary
    {
    }
}
