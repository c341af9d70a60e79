/*
 * Fixes the settings page's reactive view model type to SettingViewModel.
 */
using TelbeRia.ViewModels;
using ReactiveUI;

namespace TelbeRia.Views;

public class SettingPageBase : ReactiveUserControl<SettingViewModel>
{
}
