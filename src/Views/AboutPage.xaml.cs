/*
 * Shows the view model's version text and its Windows7 text in two named text blocks; both
 * bindings live only while the page is active.
 */
using System.Windows;
using ReactiveUI;
using TelbeRia.ViewModels;
using System.Reactive.Disposables;
using System.Windows.Controls;
namespace TelbeRia.Views;

public class AboutPageBase : ReactiveUserControl<AboutViewModel>
{
}

public partial class AboutPage
{
    public AboutPage()
    {
        InitializeComponent();
        this.WhenActivated(d =>
        {
            this.OneWayBind(ViewModel,
                    vm => vm.Version,
                    v => v.VersionText.Text)
                .DisposeWith(d);
            
            this.OneWayBind(ViewModel,
                    vm => vm.Windows7,
                    v => v.Windows7.Text)
                .DisposeWith(d);
        });
    }
}
