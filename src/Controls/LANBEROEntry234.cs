/*
 * A bordered text entry with an optional icon, whose text is mirrored into a ValidatableObject and
 * validated, so the border turns red and an error label appears while that object reports itself
 * invalid. The constructor builds a border around a one-row grid that holds the inner Entry and an
 * Image, and binds their display properties back to this control's bindable properties. Text
 * changes go two ways: the Text property-changed callback copies the text into EntryText and
 * validates it, while the inner entry's TextChanged event runs ValidateCommand, which stores the
 * result in IsValid. SetDisplay decides the icon's side by swapping column widths and column
 * indexes.
 */
using CommunityToolkit.Mvvm.Input;
using LANBERO.Mobile.Infrastructure.Common.Converters;
using LANBERO.Mobile.Infrastructure.Common.Enums;
using LANBERO.Mobile.Infrastructure.Common.Validation;

namespace LANBERO.Mobile.Infrastructure.Controls;
public partial class LANBEROEntry234 : Border
{
    /// <summary>
    /// The default creator gives each instance its own collection with a Star column followed by an
    /// Auto column. SetDisplay writes to Columns[0] and Columns[1], so any collection assigned here
    /// needs at least two definitions.
    /// </summary>
    public static readonly BindableProperty ColumnsProperty = BindableProperty.Create(
      propertyName: nameof(Columns),
      returnType: typeof(ColumnDefinitionCollection),
      declaringType: typeof(LANBEROEntry234),
      propertyChanged: SetColumns,
      defaultValueCreator: _ => new ColumnDefinitionCollection(
          new ColumnDefinition(GridLength.Star),
          new ColumnDefinition(GridLength.Auto)));

    /// <summary>
    /// Each instance that never binds EntryText gets its own ValidatableObject.
    /// </summary>
    public static readonly BindableProperty EntryTextProperty = BindableProperty.Create(
        propertyName: nameof(EntryText),
        returnType: typeof(ValidatableObject<string>),
        declaringType: typeof(LANBEROEntry234),
        defaultValueCreator: _ => new ValidatableObject<string>(),
        defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Only Validate writes this value, and it does so on the inner entry's TextChanged events; the
    /// TwoWay default lets a page binding receive the result.
    /// </summary>
    public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
        propertyName: nameof(IsValid),
        returnType: typeof(bool),
        declaringType: typeof(LANBEROEntry234),
        defaultValue: false,
        defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// The inner entry's Text is bound TwoWay to this property, so typing and page updates both
    /// pass through SetText.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        propertyName: nameof(Text),
        returnType: typeof(string),
        declaringType: typeof(LANBEROEntry234),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: SetText);
    
    /// <summary>
    /// The initial icon source is read from this default in the constructor; later values reach the
    /// image through SetIconName.
    /// </summary>
    public static readonly BindableProperty IconNameProperty = BindableProperty.Create(
        propertyName: nameof(IconName),
        returnType: typeof(string),
        declaringType: typeof(LANBEROEntry234),
        defaultValue: "image.png",
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: SetIconName);

    public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
       propertyName: nameof(Placeholder),
       returnType: typeof(string),
       declaringType: typeof(LANBEROEntry234),
       defaultValue: string.Empty,
       propertyChanged: SetPlaceholder);

    public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
       propertyName: nameof(Keyboard),
       returnType: typeof(Microsoft.Maui.Keyboard),
       declaringType: typeof(LANBEROEntry234),
       defaultValue: Microsoft.Maui.Keyboard.Default,
       propertyChanged: SetKeyboard);

    public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(
        propertyName: nameof(IsPassword),
        returnType: typeof(bool),
        declaringType: typeof(LANBEROEntry234),
        defaultValue: false,
        propertyChanged: SetIsPassword);

    public static readonly BindableProperty ShowIconProperty = BindableProperty.Create(
        propertyName: nameof(ShowIcon),
        returnType: typeof(bool),
        declaringType: typeof(LANBEROEntry234),
        defaultValue: true,
        propertyChanged: SetShowIcon);

    /// <summary>
    /// With the default End and ShowIcon true, SetDisplay puts the entry in the Star column 0 and
    /// the icon in the Auto column 1.
    /// </summary>
    public static readonly BindableProperty IconHorizontalPositionProperty = BindableProperty.Create(
      propertyName: nameof(IconHorizontalPosition),
      returnType: typeof(IconHorizontalPosition),
      declaringType: typeof(LANBEROEntry234),
      defaultValue: IconHorizontalPosition.End,
      propertyChanged: SetIconHorizontalPosition);

    /// <summary>
    /// A single Star row holds both children side by side; its column definitions come from
    /// Columns, through both the binding set in the constructor and SetColumns.
    /// </summary>
    private readonly Grid controlGrid = new()
    {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Center,
        RowDefinitions = new RowDefinitionCollection(
            new RowDefinition(GridLength.Star)),
        ColumnSpacing = 1,
    };

    private readonly Microsoft.Maui.Controls.Entry entry;

    /// <summary>
    /// The image's column is chosen by SetDisplay, and its visibility follows ShowIcon.
    /// </summary>
    protected readonly Image icon;

    public LANBEROEntry234()
    {
        // Every binding built below names this instance as its Source, so the control's own
        // BindingContext stays the page's and the page's bindings on it resolve there.
        StrokeThickness = 0;

        // This inner border draws the rounded outline; the red stroke on invalid input is applied
        // to it rather than to the outer control, whose StrokeThickness is 0.
        var borderControl = new Border
        {
            Padding = 5,
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent,
            Stroke = Colors.Silver,
            Margin = new Thickness(0, 0, 0, 10),
            HeightRequest = 60,
            StrokeThickness = 1,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = new CornerRadius(25),
            },
        };

        // Ties the grid's column definitions to Columns, so a collection supplied by the page
        // replaces the default two columns.
        controlGrid.SetBinding(
            Grid.ColumnDefinitionsProperty,
            new Binding
            {
                Path = nameof(Columns),
                Source = this,
                Mode = BindingMode.TwoWay,
            });

        // Source is read from IconName once here, which gives the property's default value during
        // construction.
        icon = new Image
        {
            Margin = 5,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 25,
            WidthRequest = 25,
            Source = IconName,
        };
        icon.SetBinding(
            Image.IsVisibleProperty,
            new Binding(nameof(ShowIcon), BindingMode.OneWay, source: this));
        // Column 1 matches the End default; SetDisplay at the end of the constructor reapplies the
        // placement from the current property values.
        controlGrid.Add(icon, 1, 0);
        icon.Behaviors.Add(
            new CommunityToolkit.Maui.Behaviors.IconTintColorBehavior
            {
                TintColor = Colors.Black,
            });

        entry = new Microsoft.Maui.Controls.Entry
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
            FontFamily = "RegularFont",
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(5, 0),
            ReturnType = ReturnType.Next,
            VerticalTextAlignment = TextAlignment.Center,
        };
        entry.SetBinding(
            Entry.PlaceholderProperty,
            new Binding(nameof(Placeholder), BindingMode.OneWay, source: this));
        entry.SetBinding(
            Entry.IsPasswordProperty,
            new Binding(nameof(IsPassword), BindingMode.OneWay, source: this));
        entry.SetBinding(
            Entry.KeyboardProperty,
            new Binding(nameof(Keyboard), BindingMode.OneWay, source: this));
        // This TwoWay binding carries typed text into Text, which in turn triggers SetText, and
        // carries Text set by a page back into the entry.
        entry.SetBinding(
            Entry.TextProperty,
            new Binding(nameof(Text), BindingMode.TwoWay, source: this));
        controlGrid.Add(entry, 0, 0);

        // Each TextChanged event raised by the inner entry executes ValidateCommand, which
        // [RelayCommand] generates from the Validate method below; that generated member is why
        // the class is partial.
        var validateBehavior = new CommunityToolkit.Maui.Behaviors.EventToCommandBehavior
        {
            EventName = "TextChanged",
        };
        validateBehavior.SetBinding(
            CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.CommandProperty,
            new Binding(nameof(ValidateCommand), source: this));
        entry.Behaviors.Add(validateBehavior);

        // The setter applies only while EntryText.IsValid equals false; when that changes, the
        // stroke returns to Silver.
        borderControl.Triggers.Add(
            new DataTrigger(typeof(Border))
            {
                Binding = new Binding($"{nameof(EntryText)}.IsValid", source: this),
                Value = false,
                Setters =
                {
                    new Setter()
                    {
                        Property = Border.StrokeProperty,
                        Value = Colors.Red,
                    },
                },
            });

        // The error label starts hidden and shows the first error while EntryText.IsValid is false.
        var labelValidation = new Label
        {
            IsVisible = false,
            Padding = new Thickness(5, 0),
        };
        labelValidation.Triggers.Add(
            new DataTrigger(typeof(Label))
            {
                Binding = new Binding($"{nameof(EntryText)}.IsValid", source: this),
                Value = false,
                Setters =
                {
                    new Setter()
                    {
                        Property = Label.IsVisibleProperty,
                        Value = true,
                    },
                },
            });
        // The converter reduces the EntryText.Errors value to the label text shown while the
        // trigger above makes the label visible.
        labelValidation.SetBinding(Label.TextProperty, new Binding
        {
            Path = $"{nameof(EntryText)}.Errors",
            Source = this,
            Converter = new FirstValidationErrorConverter(),
        });

        borderControl.Content = controlGrid;

        Content = new VerticalStackLayout
        {
            Children =
                {
                    borderControl,
                    labelValidation,
                },
        };

        // Applies the icon placement for the current ShowIcon and IconHorizontalPosition values,
        // with Columns already holding its default two definitions.
        SetDisplay();

        // Whenever the inner entry gains focus, Focus is also called on this control.
        entry.Focused += (_, _) => { Focus(); };
    }

    public ValidatableObject<string> EntryText
    {
        get => (ValidatableObject<string>)GetValue(EntryTextProperty);
        set => SetValue(EntryTextProperty, value);
    }

    /// <summary>
    /// Moves the inner entry's caret to the start of its text.
    /// </summary>
    public void ResetCursor()
    {
        entry.CursorPosition = 0;
    }

    public ColumnDefinitionCollection Columns
    {
        get => (ColumnDefinitionCollection)GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    /// <summary>
    /// Assigns the new collection directly to the grid as well as through the binding; a
    /// non-matching bindable is ignored.
    /// </summary>
    private static void SetColumns(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = bindable as LANBEROEntry234;
        if (lanberoEntry != null)
        {
            lanberoEntry.controlGrid.ColumnDefinitions = (ColumnDefinitionCollection)newValue;
        }
    }

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }

    /// <summary>
    /// Returns nothing itself; the outcome of EntryText.Validate is stored in IsValid, and
    /// EntryText must not be null when this runs.
    /// </summary>
    [RelayCommand]
    private void Validate()
    {
        IsValid = EntryText.Validate();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Runs on every Text change: copies the new text into EntryText and validates it.
    /// </summary>
    private static void SetText(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = bindable as LANBEROEntry234;
        // A null EntryText, for example from a binding that supplies null, skips both the copy and
        // the validation.
        if (lanberoEntry != null && lanberoEntry.EntryText != null)
        {
            lanberoEntry.EntryText.Value = (string)newValue;
            // The result is not stored in IsValid here; IsValid changes only through
            // ValidateCommand.
            lanberoEntry.EntryText.Validate();
        }
    }

    public string IconName
    {
        get => (string)GetValue(IconNameProperty);
        set => SetValue(IconNameProperty, value);
    }
    
    /// <summary>
    /// Besides storing the value, pushes the string straight to the image's Source, the only place
    /// after construction where the icon source changes.
    /// </summary>
    private static void SetIconName(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = bindable as LANBEROEntry234;
        if (lanberoEntry != null)
        {
            lanberoEntry.IconName = (string)newValue;
            lanberoEntry.icon.Source = lanberoEntry.IconName;
        }
    }

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    private static void SetPlaceholder(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as LANBEROEntry234).entry.Placeholder = (string)newValue;
    }

    public Microsoft.Maui.Keyboard Keyboard
    {
        get => (Microsoft.Maui.Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    private static void SetKeyboard(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as LANBEROEntry234).entry.Keyboard = (Microsoft.Maui.Keyboard)newValue;
    }

    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }
    
    /// <summary>
    /// The entry's IsPassword is also bound to this property, so the direct assignment and the
    /// binding set the same value.
    /// </summary>
    private static void SetIsPassword(BindableObject bindable, object oldValue, object newValue)
    {
        ((LANBEROEntry234)bindable).entry.IsPassword = (bool)newValue;
    }

    public bool ShowIcon
    {
        get => (bool)GetValue(ShowIconProperty);
        set => SetValue(ShowIconProperty, value);
    }

    /// <summary>
    /// Visibility is set directly as well as through the OneWay binding, and then the layout is
    /// recomputed.
    /// </summary>
    private static void SetShowIcon(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = bindable as LANBEROEntry234;
        if (lanberoEntry != null)
        {
            lanberoEntry.icon.IsVisible = (bool)newValue;
            lanberoEntry.SetDisplay();
        }
    }

    /// <summary>
    /// After storing the new position, recomputes which column holds the icon and which holds the
    /// entry.
    /// </summary>
    private static void SetIconHorizontalPosition(BindableObject bindable, object oldValue, object newValue)
    {
        var lanberoEntry = (LANBEROEntry234)bindable;
        lanberoEntry.IconHorizontalPosition = (IconHorizontalPosition)newValue;
        lanberoEntry.SetDisplay();
    }

    public IconHorizontalPosition IconHorizontalPosition
    {
        get => (IconHorizontalPosition)GetValue(IconHorizontalPositionProperty);
        set => SetValue(IconHorizontalPositionProperty, value);
    }

    /// <summary>
    /// Worked case: with ShowIcon true and Start, column 0 becomes Auto and holds the icon while
    /// column 1 becomes Star and holds the entry, so the icon sits on the left. With End, the
    /// widths and columns swap, putting the icon on the right. When ShowIcon is false, the End
    /// layout is used, and the Auto column then holds only the hidden icon.
    /// </summary>
    private void SetDisplay()
    {
        if (ShowIcon)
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
        }
        else
        {
            Columns[0].Width = GridLength.Star;
            Columns[1].Width = GridLength.Auto;

            controlGrid.SetColumn(icon, 1);
            controlGrid.SetColumn(entry, 0);
        }
    }
}
