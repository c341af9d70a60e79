/*
 * Non-generic XAML root type for views bound to MonitorDeviceViewModel.
 */
using System.Windows;
using TelbeRia.ViewModels;
using ReactiveUI;

namespace TelbeRia.Views;

public abstract class MonitorDeviceBase : ReactiveUserControl<MonitorDeviceViewModel>
{
}
