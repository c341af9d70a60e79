// Stand-in for the ReactiveUI.WPF package, which this machine's NuGet does not serve, so that the
// program builds on Linux. Windows builds reference the real package. Only what src/ uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]

namespace ReactiveUI;

public class ReactiveUserControl<TViewModel> : UserControl, IViewFor<TViewModel>
    where TViewModel : class
{
    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof(ViewModel), typeof(TViewModel), typeof(ReactiveUserControl<TViewModel>));

    public TViewModel? ViewModel
    {
        get => (TViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (TViewModel?)value;
    }
}

/// <summary>
/// src/ only names this type as the owner of its own ViewModel property.
/// </summary>
public class ReactiveWindow<TViewModel> : Window
    where TViewModel : class
{
}

/// <summary>
/// Shows the view registered for the router's current view model.
/// </summary>
public class RoutedViewHost : ContentControl
{
    private RoutingState? router;
    private IDisposable? currentViewModelSubscription;

    public RoutingState? Router
    {
        get => router;
        set
        {
            router = value;
            currentViewModelSubscription?.Dispose();
            currentViewModelSubscription = value?.CurrentViewModel.Subscribe(viewModel =>
            {
                var view = viewModel is null ? null : ViewLocator.Current.ResolveView(viewModel);
                if (view is not null) view.ViewModel = viewModel;
                Content = view;
            });
        }
    }
}
