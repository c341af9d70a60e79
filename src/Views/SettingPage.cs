/*
 * Connects the settings page's controls to its ReactiveUI view model while the page is active.
 * Each activation registers commands, one-way bindings that show or hide controls, and two-way
 * bindings for editable fields. Every binding is added to the activation's disposable, so all of
 * them are released together when the page deactivates. Most properties reach the controls through
 * Configuration and its Edge, Chrome, Firefox and Custom sections.
 */
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using TelbeRia.Converters;
using TelbeRia.Models;
using TelbeRia.ViewModels;
using ReactiveUI;
namespace TelbeRia.Views;

public partial class SettingPage : SettingPageBase
{
    /// <summary>
    /// The constructor only sets up the bindings; values come from whatever ViewModel is assigned
    /// to the page.
    /// </summary>
    public SettingPage()
    {
        // This must run before the binding block. The generated InitializeComponent creates the
        // named controls (AddButton, EdgePath and the rest), and the bindings refer to them by
        // those names.
        InitializeComponent();

        // The lambda runs on every activation. Anything passed to DisposeWith(d) is disposed on
        // deactivation, so a later activation starts fresh instead of stacking duplicate
        // subscriptions on the same controls.
        this.WhenActivated(d =>
        {
            this.BindCommand(ViewModel,
                vm => vm.AddFilteredDeviceName,
                v => v.AddButton)
                .DisposeWith(d);

            this.BindCommand(ViewModel,
                vm => vm.SaveSetting,
                v => v.SaveButton)
                    .DisposeWith(d);

            // SettingFilePath feeds both NavigateUri here and Content below, so the link text
            // always matches the link target.
            this.OneWayBind(ViewModel,
                vm => vm.SettingFilePath,
                v => v.SettingFilePathHyperlink.NavigateUri)
                .DisposeWith(d);
            
            this.OneWayBind(ViewModel,
                vm => vm.SettingFilePath,
                v => v.SettingFilePathHyperlink.Content)
                .DisposeWith(d);
            
            // The detected path is shown through a converter rather than bound directly. Its
            // visibility is controlled separately, by the AutoDetect bindings further down.
            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.EdgeConfig.AutoDetectedPath,
                    v => v.EdgeAutoPath.Text, 
                    ToVisibilityConverter.NotNullToText)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.FirefoxConfig.AutoDetectedPath,
                    v => v.FirefoxAutoPath.Text, 
                    ToVisibilityConverter.NotNullToText)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.ChromeConfig.AutoDetectedPath,
                    v => v.ChromeAutoPath.Text, 
                    ToVisibilityConverter.NotNullToText)
                .DisposeWith(d);
            
                // This check runs once per activation, not each time ViewModel changes. If
                // ViewModel is still null at activation, none of these six image subscriptions
                // exist until the next activation.
                if (ViewModel != null)
                {
                    // Each browser has a colour image and a grey image driven by the same
                    // IsAvailable flag. The colour one uses TrueToVisible and its grey partner
                    // uses FalseToVisible, so the two switch together.
                    this.WhenAnyValue(v => v.ViewModel!.Configuration.EdgeConfig.IsAvailable)
                        .Select(ToVisibilityConverter.TrueToVisible)
                        .BindTo(EdgeImage, v => v.Visibility)
                        .DisposeWith(d);

                    this.WhenAnyValue(v => v.ViewModel!.Configuration.ChromeConfig.IsAvailable)
                        .Select(ToVisibilityConverter.TrueToVisible)
                        .BindTo(ChromeImage, v => v.Visibility)
                        .DisposeWith(d);

                    this.WhenAnyValue(v => v.ViewModel!.Configuration.FirefoxConfig.IsAvailable)
                        .Select(ToVisibilityConverter.TrueToVisible)
                        .BindTo(FirefoxImage, v => v.Visibility)
                        .DisposeWith(d);

                    this.WhenAnyValue(v => v.ViewModel!.Configuration.EdgeConfig.IsAvailable)
                        .Select(ToVisibilityConverter.FalseToVisible)
                        .BindTo(EdgeImageGray, v => v.Visibility)
                        .DisposeWith(d);

                    this.WhenAnyValue(v => v.ViewModel!.Configuration.ChromeConfig.IsAvailable)
                        .Select(ToVisibilityConverter.FalseToVisible)
                        .BindTo(ChromeImageGray, v => v.Visibility)
                        .DisposeWith(d);

                    this.WhenAnyValue(v => v.ViewModel!.Configuration.FirefoxConfig.IsAvailable)
                        .Select(ToVisibilityConverter.FalseToVisible)
                        .BindTo(FirefoxImageGray, v => v.Visibility)
                        .DisposeWith(d);
                }
            
            // Custom Browser Path
            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.CustomConfig.Path,
                    v=> v.CustomImage.Visibility,
                    ToVisibilityConverter.NotNullToVisible)
                .DisposeWith(d);
                    
            // Uses the same source as CustomImage but with NotNullToCollapsed, so the custom
            // colour and grey images switch as a pair, like the browser images above.
            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.CustomConfig.Path,
                    v=> v.CustomImageGray.Visibility,
                    ToVisibilityConverter.NotNullToCollapsed)
                .DisposeWith(d);

            // Two-way Bind: edits in the text box write back into Configuration, and changes in
            // the model update the box. SaveSetting then acts on the edited Configuration.
            this.Bind(ViewModel,
                    vm => vm.Configuration.EmergencyAccessCode,
                    v => v.EmergencyAccessCode.Text)
                .DisposeWith(d);

            this.Bind(ViewModel,
                    vm => vm.Configuration.EdgeConfig.Path,
                    v => v.EdgePath.Text)
                .DisposeWith(d);

            this.Bind(ViewModel,
                    vm => vm.Configuration.ChromeConfig.Path,
                    v => v.ChromePath.Text)
                .DisposeWith(d);

            this.Bind(ViewModel,
                    vm => vm.Configuration.FirefoxConfig.Path,
                    v => v.FirefoxPath.Text)
                .DisposeWith(d);
            
            this.Bind(ViewModel,
                    vm => vm.Configuration.CustomConfig.Path,
                    v => v.CustomPath.Text)
                .DisposeWith(d);

            // These checkboxes write AutoDetect back to the model. That flag also drives the
            // visibility bindings below, so ticking a box switches which controls are shown.
            this.Bind(ViewModel,
                    vm => vm.Configuration.EdgeConfig.AutoDetect,
                    v => v.EdgeAutoDetection.IsChecked)
                .DisposeWith(d);

            this.Bind(ViewModel,
                    vm => vm.Configuration.FirefoxConfig.AutoDetect,
                    v => v.FirefoxAutoDetection.IsChecked)
                .DisposeWith(d);

            this.Bind(ViewModel,
                    vm => vm.Configuration.ChromeConfig.AutoDetect,
                    v => v.ChromeAutoDetection.IsChecked)
                .DisposeWith(d);
            
            // For each browser, AutoDetect chooses between two sets of controls. The manual path
            // box and its select button use FalseToVisible, while the detected path text uses
            // TrueToVisible, so only one set is offered at a time.
            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.EdgeConfig.AutoDetect,
                    v => v.EdgePath.Visibility,
                    ToVisibilityConverter.FalseToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.FirefoxConfig.AutoDetect,
                    v => v.FirefoxPath.Visibility,
                    ToVisibilityConverter.FalseToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.ChromeConfig.AutoDetect,
                    v => v.ChromePath.Visibility,
                    ToVisibilityConverter.FalseToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.EdgeConfig.AutoDetect,
                    v => v.EdgeAutoPath.Visibility,
                    ToVisibilityConverter.TrueToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.FirefoxConfig.AutoDetect,
                    v => v.FirefoxAutoPath.Visibility,
                    ToVisibilityConverter.TrueToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.ChromeConfig.AutoDetect,
                    v => v.ChromeAutoPath.Visibility,
                    ToVisibilityConverter.TrueToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.EdgeConfig.AutoDetect,
                    v => v.EdgeSelectPath.Visibility,
                    ToVisibilityConverter.FalseToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.FirefoxConfig.AutoDetect,
                    v => v.FirefoxSelectPath.Visibility,
                    ToVisibilityConverter.FalseToVisible)
                .DisposeWith(d);

            this.OneWayBind(ViewModel,
                    vm => vm.Configuration.ChromeConfig.AutoDetect, 
                    v => v.ChromeSelectPath.Visibility,
                    ToVisibilityConverter.FalseToVisible)
                .DisposeWith(d);

            // Each select-path button invokes its own browser command. A button hidden by the
            // AutoDetect bindings cannot be clicked, but the command is still bound.
            this.BindCommand(ViewModel,
                vm => vm.EdgeSelectPath,
                v => v.EdgeSelectPath)
                .DisposeWith(d);

            this.BindCommand(ViewModel,
                vm => vm.FirefoxSelectPath,
                v => v.FirefoxSelectPath)
                .DisposeWith(d);

            this.BindCommand(ViewModel,
                vm => vm.ChromeSelectPath,
                v => v.ChromeSelectPath)
                .DisposeWith(d);

            this.BindCommand(ViewModel,
                vm => vm.CustomSelectPath,
                v => v.CustomSelectPath)
                .DisposeWith(d);

            // ItemsSource is bound before SelectedItem (below). A WPF selector can only select an
            // item it already holds, so the current Language has to appear in SupportedLanguages
            // to show as selected.
            this.OneWayBind(ViewModel,
                    vm => vm.SupportedLanguages,
                    v => v.DisplayLanguages.ItemsSource)
                .DisposeWith(d);
            
            // The null-conditional skips the whole chain when ViewModel is null, so no
            // subscription is made. The filter matches the literal name "Language", so renaming
            // that property silently breaks the notice. Nothing here hides the notice again once a
            // change has shown it.
            this.ViewModel?.Configuration.Changed
                .Where(c => c.PropertyName == "Language")
                .Select(_ => Visibility.Visible)
                .BindTo(this.DisplayLanguageNotice, v => v.Visibility)
                .DisposeWith(d);


            // Choosing an item writes Configuration.Language, which raises the Changed
            // notification watched just above and reveals the notice.
            this.Bind(this.ViewModel,
                    vm => vm.Configuration.Language,
                    v => v.DisplayLanguages.SelectedItem)
                .DisposeWith(d);
            
            // Only the list source is bound here. New names are added through the
            // AddFilteredDeviceName command bound to AddButton.
            this.OneWayBind(ViewModel,
                vm => vm.Configuration.ShowOnlyDevicesUsingTheseNames,
                    v => v.FilteredDeviceNameList.ItemsSource)
                .DisposeWith(d);
            
            // Status displays whatever SaveSettingResult holds, which is how the outcome of the
            // SaveSetting command reaches the user.
            this.OneWayBind(ViewModel,
                vm => vm.SaveSettingResult,
                v => v.Status.Text)
                .DisposeWith(d);

        });
    }
}
