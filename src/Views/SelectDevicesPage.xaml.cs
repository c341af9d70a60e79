/*
 * Lists available devices and lets the user pick one and run the connect command. The page creates
 * its own view model before activation, so the bindings below always have one.
 */
using System.Windows.Controls;
using TelbeRia.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace TelbeRia.Views;

/// <summary>
/// Interaction logic for SelectDevicesPage.xaml
/// </summary>
public partial class SelectDevicesPage : SelectDevicesPageBase
{
    public SelectDevicesPage()
    {
        InitializeComponent();

        ViewModel = new SelectDevicesViewModel();

        this.WhenActivated(d =>
        {
            this.BindCommand(ViewModel, vm => vm.ConnectDeviceCommand, v => v.SelectDeviceButton)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.DevicesList, v => v.DevicesList.ItemsSource)
                .DisposeWith(d);
            // The list and its notice swap on the count: with zero devices the notice shows, with
            // one or more the list shows.
            this.OneWayBind(ViewModel, vm => vm.DevicesList.Count, v => v.DevicesList.Visibility, c => c > 0 ? Visibility.Visible : Visibility.Collapsed)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.DevicesList.Count, v => v.DevicesListNotice.Visibility, c => c > 0 ? Visibility.Collapsed : Visibility.Visible)
                .DisposeWith(d);
            // This binding is two-way, so a click updates SelectedDevice and a view-model change
            // moves the selection.
            this.Bind(ViewModel, vm => vm.SelectedDevice, v => v.DevicesList.SelectedItem)
                .DisposeWith(d);
        });
    }
}
