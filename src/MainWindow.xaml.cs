/*
 * Hosts the routed pages. Construction creates the view model, gives the dialog service the
 * window's RootDialog and hooks the window procedure once a handle exists. Each activation binds
 * the router, title and navigation buttons and sends the router to the device selection page;
 * deactivation disposes these.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using System.Windows;
using System.Windows.Interop;
using Splat;
using TelbeRia.Services;
using TelbeRia.ViewModels;
using Wpf.Ui.Appearance;
using Watcher = Wpf.Ui.Appearance.Watcher;

namespace TelbeRia;

/// <summary>
/// Non-generic subclass, since XAML cannot name a generic class as a root type.
/// </summary>
public class MainWindowBase : RxUiWindow<MainWindowViewModel>
{
}

public partial class MainWindow
{
    public MainWindow()
    {
        InitializeComponent();
        ViewModel = new MainWindowViewModel();
        // Only valid after InitializeComponent, which creates RootDialog.
        Locator.Current.GetService<DialogService>()!.Dialog = RootDialog;

        // Device changes reach the window procedure, whose hook needs the handle that exists from
        // SourceInitialized on.
        SourceInitialized += (_, _) => HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(ViewModel.WndProc);

        this.WhenActivated(BindViewModel);
    }

    private void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        Watcher.Watch(
            this,                          // Window class
            BackgroundType.Mica,           // Background type
            true,                          // Whether to change accents automatically
            false                          // Do not change in high accessibility mode
        );
    }

    private void BindViewModel(CompositeDisposable d)
    {
        // The router is bound before the navigation below, so the first page is shown by
        // RoutedViewHost.
        this.OneWayBind(ViewModel,
                vm => vm.Router,
                v => v.RoutedViewHost.Router)
            .DisposeWith(d);

        // Runs on every activation, so reactivating the window returns it to the device selection
        // page.
        ViewModel.NavigateToSelectDevicesPage.Execute()
            .Subscribe()
            .DisposeWith(d);

        this.OneWayBind(ViewModel,
                vm => vm.Title,
                v => v.TitleBar.Title)
            .DisposeWith(d);
        
        this.BindCommand(ViewModel, vm => vm.NavigateToSelectDevicesPage, v => v.NFCReaderButton)
            .DisposeWith(d);
        
        this.BindCommand(ViewModel, vm => vm.NavigateToSettingPage, v => v.SettingButton)
            .DisposeWith(d);
        
        this.BindCommand(ViewModel, vm => vm.NavigateToAboutPage, v => v.AboutButton)
            .DisposeWith(d);
    }
}
