/*
 * Binds a device monitoring page to its view model while the page is active. This covers the
 * copy-UUID and disconnect commands, the device name, port and last read UUID as text, two-way
 * check boxes and the browser choice, and the emergency-access visibility. Every binding and
 * subscription is added to the activation's disposable, so all of them are removed when the page
 * deactivates.
 */
using TelbeRia.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Controls;
using System.Windows;

namespace TelbeRia.Views;

/// <summary>
/// Interaction logic for MonitorDevicePage.xaml
/// </summary>
public partial class MonitorDevicePage : MonitorDeviceBase
{
    public MonitorDevicePage()
    {
        InitializeComponent();

        this.WhenActivated(d => 
        {
            this.BindCommand(ViewModel, vm => vm.CopyUuidCommand, v => v.CopyUuidButton)
                .DisposeWith(d);
            this.BindCommand(ViewModel, vm => vm.DisconnectDevice, v => v.DisconnectButton)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.LastReadUuid, v => v.LastReadUuid.Text)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Device.DeviceName, v => v.PageTitle.Text)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Device.PortName, v => v.PageSubtitle.Text)
                .DisposeWith(d);
            // The emergency-access area is shown only when the code has visible characters, so a
            // null, empty or whitespace-only code keeps it collapsed.
            this.OneWayBind(ViewModel, vm => vm.EmergencyAccessCode, v => v.EmergencyAccessArea.Visibility, code => string.IsNullOrWhiteSpace(code) ? Visibility.Collapsed : Visibility.Visible)
                .DisposeWith(d);
            this.Bind(ViewModel, vm => vm.UseEmergencyAccess, v => v.UseEmergencyAccess.IsChecked)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.UseEmergencyAccess, v => v.EmergencyAccessWarning.Visibility, use => use ? Visibility.Visible : Visibility.Collapsed)
                .DisposeWith(d);
            this.Bind(ViewModel, vm => vm.AutoLaunchBrowser, v => v.AutoLaunchBrowser.IsChecked)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.AvailableBrowsers, v => v.SelectedBrowser.ItemsSource)
                .DisposeWith(d);
            this.Bind(ViewModel, vm => vm.SelectedBrowser, v => v.SelectedBrowser.SelectedValue)
                .DisposeWith(d);
            
            // The stream is taken from the view model present at activation. If there is none, or
            // its device has no stream, the URL text is never filled. ObserveOnDispatcher moves
            // each trimmed value onto the UI thread before it is written to the text.
            ViewModel?.Device.DataStream?
                .Select(s => s.Trim())
                .ObserveOnDispatcher()
                .BindTo(this, v => v.LastReadUrl.Text)
                .DisposeWith(d);
        });
    }
}
