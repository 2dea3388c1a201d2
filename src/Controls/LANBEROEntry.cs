/*
 * Builds a text-entry control: a rounded border holding a grid with an Entry and an optional icon,
 * and an error label beneath it. The Entry's text is two-way bound to EntryText.Value, and every
 * TextChanged event runs ValidateCommand, which stores EntryText.Validate() in IsValid. The border
 * stroke turns red and the label appears whenever EntryText.IsValid is false. SetDisplay places
 * the icon and entry by rewriting the widths of the shared Columns collection, which the grid's
 * ColumnDefinitions is bound to. It runs at the end of the constructor and again whenever ShowIcon
 * or IconHorizontalPosition changes.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using LANBERO.Mobile.Infrastructure.Common.Validation;
using LANBERO.Mobile.Infrastructure.Common.Converters;
using LANBERO.Mobile.Infrastructure.Common.Enums;

namespace LANBERO.Mobile.Infrastructure.Controls;

public partial class LANBEROEntry : Border
{
    /// <summary>
    /// Each control left unbound gets its own ValidatableObject until EntryText is set.
    /// </summary>
    public static readonly BindableProperty EntryTextProperty =
        BindableProperty.Create(
            nameof(EntryText),
            typeof(ValidatableObject<string>),
            typeof(LANBEROEntry),
            null,
            BindingMode.TwoWay,
            defaultValueCreator: _ => new ValidatableObject<string>());

    /// <summary>
    /// The inner Entry binds to EntryText.Value, and the red-stroke trigger and the error label
    /// bind to EntryText.IsValid and Errors. Assigning a new object here moves all of those
    /// bindings to the new instance.
    /// </summary>
    public ValidatableObject<string> EntryText
    {
        get => (ValidatableObject<string>)GetValue(EntryTextProperty);
        set => SetValue(EntryTextProperty, value);
    }
    
    /// <summary>
    /// Each instance gets its own two columns by default; SetDisplay indexes Columns[0] and
    /// Columns[1], so a collection assigned here needs at least two definitions.
    /// </summary>
    public static readonly BindableProperty ColumnsProperty =
        BindableProperty.Create(
            nameof(Columns),
            typeof(ColumnDefinitionCollection),
            typeof(LANBEROEntry),
            null,
            BindingMode.OneWay,
            propertyChanged: SetColumns,
            defaultValueCreator: _ => new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto)));

    public ColumnDefinitionCollection Columns
    {
        get => (ColumnDefinitionCollection)GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    /// <summary>
    /// The as-cast skips bindables that are not a LANBEROEntry. A newly assigned collection keeps
    /// its own widths; SetDisplay does not run here, so icon and entry keep their column indexes
    /// until ShowIcon or IconHorizontalPosition changes.
    /// </summary>
    private static void SetColumns(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = bindable as LANBEROEntry;
        if (lanberoEntry is not null)
        {
            lanberoEntry.controlGrid.ColumnDefinitions = (ColumnDefinitionCollection)newValue;
        }
    }
    
    /// <summary>
    /// This starts false and changes only when Validate runs. The border and error label do not
    /// read it; they react to EntryText.IsValid instead.
    /// </summary>
    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(LANBEROEntry), default(bool),
            BindingMode.TwoWay);

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }

    /// <summary>
    /// The RelayCommand source generator turns this method into ValidateCommand, which the
    /// constructor binds to the entry's TextChanged event; that is why the class must stay partial.
    /// </summary>
    [RelayCommand]
    private void Validate()
    {
        IsValid = EntryText.Validate();
    }

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(LANBEROEntry),
            string.Empty,
            BindingMode.TwoWay,
            propertyChanged: SetText);

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Text flows only into the inner entry. Typed text reaches EntryText.Value through the
    /// binding, but nothing in this class writes it back to Text.
    /// </summary>
    private static void SetText(BindableObject bindable, object oldValue, object newValue)
    {
        ((LANBEROEntry)bindable).entry.Text = (string)newValue;
    }
    
    /// <summary>
    /// Change callbacks do not run for default values, so defaults such as this icon name,
    /// ShowIcon's true and Keyboard.Default reach the inner controls through the constructor's
    /// bindings, not through the callbacks.
    /// </summary>
    public static readonly BindableProperty IconNameProperty =
        BindableProperty.Create(
            nameof(IconName),
            typeof(string),
            typeof(LANBEROEntry),
            "icnsearch.png",
            BindingMode.OneWay,
            propertyChanged: SetIconName);

    public string IconName
    {
        get => (string)GetValue(IconNameProperty);
        set => SetValue(IconNameProperty, value);
    }

    /// <summary>
    /// The string is converted implicitly to an ImageSource. This repeats what the one-way binding
    /// on icon.Source already delivers.
    /// </summary>
    private static void SetIconName(BindableObject bindable, object oldValue, object newValue)
    {
        ((LANBEROEntry)bindable).icon.Source = (string)newValue;
    }
    
    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(
            nameof(Placeholder),
            typeof(string),
            typeof(LANBEROEntry),
            string.Empty,
            BindingMode.OneWay,
            propertyChanged: SetPlaceholder);

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    private static void SetPlaceholder(BindableObject bindable, object oldValue, object newValue)
    {
        ((LANBEROEntry)bindable).entry.Placeholder = (string)newValue;
    }
    
    
    public static readonly BindableProperty KeyboardProperty =
        BindableProperty.Create(
            nameof(Keyboard),
            typeof(Keyboard),
            typeof(LANBEROEntry),
            Microsoft.Maui.Keyboard.Default,
            BindingMode.OneWay,
            propertyChanged: SetKeyboard);

    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    private static void SetKeyboard(BindableObject bindable, object oldValue, object newValue)
    {
        ((LANBEROEntry)bindable).entry.Keyboard = (Keyboard)newValue;
    }

    
    public static readonly BindableProperty IsPasswordProperty =
        BindableProperty.Create(
            nameof(IsPassword),
            typeof(bool),
            typeof(LANBEROEntry),
            default(bool),
            BindingMode.OneWay,
            propertyChanged: SetIsPassword);

    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    private static void SetIsPassword(BindableObject bindable, object oldValue, object newValue)
    {
        ((LANBEROEntry)bindable).entry.IsPassword = (bool)newValue;
    }

    
    public static readonly BindableProperty ShowIconProperty =
        BindableProperty.Create(
            nameof(ShowIcon),
            typeof(bool),
            typeof(LANBEROEntry),
            true,
            BindingMode.OneWay,
            propertyChanged: SetShowIcon);

    public bool ShowIcon
    {
        get => (bool)GetValue(ShowIconProperty);
        set => SetValue(ShowIconProperty, value);
    }

    /// <summary>
    /// IsVisible must be set before SetDisplay runs, because SetDisplay reads icon.IsVisible, not
    /// ShowIcon. In the reverse order the layout would use the stale visibility.
    /// </summary>
    private static void SetShowIcon(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = bindable as LANBEROEntry;
        if (lanberoEntry is not null)
        {
            lanberoEntry.icon.IsVisible = (bool)newValue;
            lanberoEntry.SetDisplay();
        }
    }
    
    
    public static readonly BindableProperty IconHorizontalPositionProperty =
        BindableProperty.Create(
            nameof(IconHorizontalPosition),
            typeof(IconHorizontalPosition),
            typeof(LANBEROEntry),
            IconHorizontalPosition.End,
            BindingMode.OneWay,
            propertyChanged: SetIconHorizontalPosition);
    
    private static void SetIconHorizontalPosition(BindableObject bindable, object oldValue, object newValue)
    {
        LANBEROEntry entry = (LANBEROEntry)bindable;
        entry.IconHorizontalPosition = (IconHorizontalPosition)newValue;
        // This rearranges the columns for the new position; it does nothing visible while the icon
        // is hidden.
        entry.SetDisplay();
    }

    public IconHorizontalPosition IconHorizontalPosition
    {
        get => (IconHorizontalPosition)GetValue(IconHorizontalPositionProperty);
        set => SetValue(IconHorizontalPositionProperty, value);
    }

    /// <summary>
    /// With Start and a visible icon, column 0 is Auto and holds the icon, while column 1 is Star
    /// and holds the entry. For End, or when the icon is hidden, the entry sits in Star column 0
    /// and the icon in Auto column 1. Only widths are written, so a custom Columns collection with
    /// other widths is overwritten.
    /// </summary>
    private void SetDisplay()
    {
        if (icon.IsVisible)
        {
            if (IconHorizontalPosition == IconHorizontalPosition.Start)
            {
                Columns[0].Width = GridLength.Auto;
                Columns[1].Width = GridLength.Star;
                controlGrid.SetColumn(icon, 0);
                controlGrid.SetColumn(entry, 1);
            }
            else
            {
                Columns[0].Width = GridLength.Star;
                Columns[1].Width = GridLength.Auto;
                controlGrid.SetColumn(icon, 1);
                controlGrid.SetColumn(entry, 0);
            }

            return;
        }

        Columns[0].Width = GridLength.Star;
        Columns[1].Width = GridLength.Auto;
        controlGrid.SetColumn(icon, 1);
        controlGrid.SetColumn(entry, 0);
    }
    
    /// <summary>
    /// These are assigned only in the constructor. The property-changed callbacks dereference them,
    /// so those callbacks depend on the constructor having finished.
    /// </summary>
    private readonly Grid controlGrid;
    private readonly Entry entry;
    private readonly Image icon;
    public LANBEROEntry()
    {
        // The outer border draws no stroke; the visible outline and its red error state belong to
        // the inner rounded border.
        StrokeThickness = 0;
        
        // The bottom margin of 10 separates the 60-high rounded box from the error label stacked
        // below it.
        Border entryBorder = new Border
        {
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent,
            Stroke = Colors.Silver,
            Margin = new Thickness(0, 0, 0, 10),
            HeightRequest = 60,
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = 25 },
            Padding = new Thickness(5)
        };
        
        controlGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center,
            RowDefinitions =
            [
                new RowDefinition(GridLength.Star)
            ],
            ColumnSpacing = 1
        };
        
        // The two-way binding puts the default two-column collection on the grid at construction,
        // because SetColumns does not run for a default value.
        controlGrid.SetBinding(Grid.ColumnDefinitionsProperty, new Binding { Path = nameof(Columns), Source = this, Mode = BindingMode.TwoWay });
        
        icon = new Image
        {
            Margin = new Thickness(5),
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 25
        };

        icon.SetBinding(Image.SourceProperty, new Binding(nameof(IconName), source: this, mode: BindingMode.OneWay));
        icon.SetBinding(IsVisibleProperty, new Binding(nameof(ShowIcon), source: this, mode: BindingMode.OneWay));
        
        // Column 1 is only a starting place; the SetDisplay call at the end of the constructor
        // moves the icon to match IconHorizontalPosition.
        controlGrid.Add(icon, 1, 0);

        // Every icon image is tinted black, whatever colours its source has.
        icon.Behaviors.Add(new IconTintColorBehavior
        {
            TintColor = Colors.Black
        });

        entry = new Entry
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
            FontFamily = "RegularFont",
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(5, 0),
            ReturnType = ReturnType.Next,
            VerticalTextAlignment = TextAlignment.Center
        };
        
        entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this, mode: BindingMode.OneWay));
        entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this, mode: BindingMode.OneWay));
        entry.SetBinding(Entry.KeyboardProperty, new Binding(nameof(Keyboard), source: this, mode: BindingMode.OneWay));
        // The path goes through EntryText, so typing writes into the current ValidatableObject's
        // Value. The ValidatableObject that EntryText points to is the one being edited.
        entry.SetBinding(Entry.TextProperty, new Binding($"{nameof(EntryText)}.Value", source: this, mode: BindingMode.TwoWay));
        
        controlGrid.Add(entry, 0, 0);
        
        var entryTextChangedBehaviorCommand = new EventToCommandBehavior
        {
            EventName = "TextChanged"
        };
        // The binding resolves ValidateCommand on this control, so each keystroke triggers a
        // validation.
        entryTextChangedBehaviorCommand.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(ValidateCommand), source: this, mode: BindingMode.Default));
        
        entry.Behaviors.Add(entryTextChangedBehaviorCommand);
        
        // While EntryText.IsValid is false the stroke is red; for any other value the trigger
        // releases it and the stroke returns to Silver.
        entryBorder.Triggers.Add(new DataTrigger(typeof(Border))
        {
            Binding = new Binding($"{nameof(EntryText)}.{nameof(EntryText.IsValid)}", source: this, mode: BindingMode.Default),
            Value = false,
            Setters = {
                new Setter { Property = StrokeProperty, Value = Colors.Red }
            }
        });

        // Hidden until EntryText.IsValid turns false; it then shows the first error.
        Label errorLabel = new Label
        {
            IsVisible = false,
            Padding = new Thickness(5, 0)
        };
        errorLabel.Triggers.Add(new DataTrigger(typeof(Label))
        {
            Binding = new Binding($"{nameof(EntryText)}.{nameof(EntryText.IsValid)}", source: this, mode: BindingMode.Default),
            Value = false,
            Setters = {
                new Setter { Property = IsVisibleProperty, Value = true }
            }
        });
        // No mode is given, so the label uses Text's default one-way direction, reading from
        // EntryText.Errors.
        errorLabel.SetBinding(Label.TextProperty, new Binding
        {
            Path = $"{nameof(EntryText)}.{nameof(EntryText.Errors)}",
            Source = this,
            Converter = new FirstValidationErrorConverter()
        });

        entryBorder.Content = controlGrid;

        // The border comes first and the error label second, so the message appears under the
        // input box.
        Content = new VerticalStackLayout
        {
            Children =
            {
                entryBorder,
                errorLabel
            }
        };
        
        // SetDisplay needs controlGrid, icon and entry, so it must run after all three exist. With
        // the default End position it leaves the entry in the Star column and the icon in the Auto
        // column.
        SetDisplay();
    }
}
