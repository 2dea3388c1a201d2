/*
 * Displays a row of tabs in a grid with one equal-width column per tab item, and keeps one tab
 * selected. Assigning TabItems rebuilds the columns and records which item is already selected.
 * Each tap then moves the selection using that recorded item and briefly enlarges the tapped tab's
 * surrounding border.
 */
using CommunityToolkit.Maui.Behaviors;
using LANBERO.Mobile.Infrastructure.Common.Behaviors;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls.Models;
using StyleKeys = LANBERO.Mobile.Infrastructure.Common.Helpers.StyleKeys;

namespace LANBERO.Mobile.Infrastructure.Controls;

public partial class LANBEROTabView : ContentView
{
    public static readonly BindableProperty TabItemsProperty = BindableProperty.Create(nameof(TabItems),
        typeof(IList<TabItem>), typeof(LANBEROTabView), new List<TabItem>(), propertyChanged: OnTabItemsChanged);

    public IList<TabItem> TabItems
    {
        get => (IList<TabItem>)GetValue(TabItemsProperty);
        set => SetValue(TabItemsProperty, value);
    }

    public LANBEROTabView()
    {
        InitializeComponent();
        TabGrid.ChildAdded += TabGridOnChildAdded;
        TabGrid.BindingContextChanged += TabGridOnBindingContextChanged;
    }

    private void TabGridOnBindingContextChanged(object sender, EventArgs e)
    {
    }

    private void TabGridOnChildAdded(object sender, ElementEventArgs e)
    {
    }


    /// <summary>
    /// The selected item as known to this control; a tap clears its IsSelected before marking the
    /// new tab, so at most one tab is flagged.
    /// </summary>
    private TabItem _previousSelectedTabItem;

    /// <summary>
    /// Runs when the TabItems list itself is replaced; it is null when no item starts selected.
    /// </summary>
    private static void OnTabItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var tabView = (LANBEROTabView) bindable;
        tabView.UpdateGridColumnDefinitions();
        //Set the currently selected tab
        tabView._previousSelectedTabItem = tabView.TabItems.FirstOrDefault(x => x.IsSelected);
    }

    private void UpdateGridColumnDefinitions()
    {
        // An empty list returns early and leaves the existing columns as they were.
        if (TabItems.Count == 0)
            return;
        TabGrid.ColumnDefinitions.Clear();
        // For example, three items give three 1* columns, each a third of the width.
        for (var i = 0; i < TabItems.Count; i++)
        {
            var columnDefinition = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star) // Star-sized column width
            };
            TabGrid.ColumnDefinitions.Add(columnDefinition);
        }
    }

    #region Events handlers

    /// <summary>
    /// Tapping the already-selected tab only replays the animation, and a tap whose parameter is
    /// not a TabItem is ignored.
    /// </summary>
    private void OnTabItemTapped(object sender, TappedEventArgs e)
    {
        if (e.Parameter is TabItem tabItem)
        {
            if (tabItem.IsSelected)
            {
                AnimateTabSelection(sender as Grid);
                return;
            }

            if (this._previousSelectedTabItem != null)
                this._previousSelectedTabItem.IsSelected = false;

            tabItem.IsSelected = true;
            this._previousSelectedTabItem = tabItem;

            AnimateTabSelection(sender as Grid);
        }
    }
    #endregion


    /// <summary>
    /// The two awaited 100 ms scalings run one after the other, to 1.1 and back to 1; nothing
    /// happens if the tapped element is not a Grid inside a Border.
    /// </summary>
    private async void AnimateTabSelection(Grid selectedTabGrid)
    {
       //Apply animation to whole Tab item to give it scaling effect. We apply *1.1 scale and back to normal 
       if(selectedTabGrid?.Parent is Border borderControl)
       {
           await borderControl.ScaleTo(1.1, 100);
           // Animate back to normal size
           await borderControl.ScaleTo(1, 100);
       }
    }
}
