/*
 * Gives a UiWindow a typed ReactiveUI ViewModel stored in a dependency property, so XAML bindings
 * and ReactiveUI binding both see the same value.
 */
using ReactiveUI;
using System.Windows;
using Wpf.Ui.Controls;

namespace TelbeRia;

public abstract class RxUiWindow<TViewModel> : UiWindow, IViewFor<TViewModel>
    where TViewModel : class
{
    /// <summary>
    /// Defaults to null until a view model is assigned.
    /// </summary>
    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof(ViewModel), typeof(TViewModel), typeof(RxUiWindow<TViewModel>), new PropertyMetadata(null));

    public TViewModel? BindingRoot => ViewModel;

    public TViewModel? ViewModel
    {
        get => (TViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        // A value that is not a TViewModel throws InvalidCastException here.
        set => ViewModel = (TViewModel?)value;
    }
}
