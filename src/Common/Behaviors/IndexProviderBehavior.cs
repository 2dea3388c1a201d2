/*
 * Tracks a view's position among its parent layout's children and exposes it as a bindable Index
 * that flows out to the binding source. Attaching stores the view and subscribes to parent changes
 * so the index is recomputed whenever the view moves. Detaching removes that subscription.
 */
using Microsoft.Maui.Controls;

namespace LANBERO.Mobile.Infrastructure.Common.Behaviors;
public sealed class IndexProviderBehavior : Behavior<View>
{
    private View? _view;

    public static readonly BindableProperty IndexProperty =
        BindableProperty.Create(nameof(Index), typeof(int), typeof(IndexProviderBehavior), defaultBindingMode: BindingMode.OneWayToSource);

    public int Index
    {
        get => (int)GetValue(IndexProperty);
        set => SetValue(IndexProperty, value);
    }

    protected override void OnAttachedTo(View bindable)
    {
        base.OnAttachedTo(bindable);
        _view = bindable;
        _view.ParentChanged += OnParentChanged;
        SetupIndex();
    }

    protected override void OnDetachingFrom(View bindable)
    {
        base.OnDetachingFrom(bindable);

        if (_view is null)
            return;

        _view.ParentChanged -= OnParentChanged;
        _view = null;
    }

    private void OnParentChanged(object? sender, System.EventArgs e)
    {
        SetupIndex();
    }

    private void SetupIndex()
    {
        if (_view is null)
            return;

        if (_view.Parent is Layout layout)
        {
            Index = layout.Children.IndexOf(_view);
            return;
        }

        // With no parent, or a parent that is not a Layout, the index falls back to 0.
        Index = 0;
    }
}
