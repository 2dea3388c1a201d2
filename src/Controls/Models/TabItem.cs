/*
 * Model for one tab. Selecting it colors its icon and shows its content view; deselecting it turns
 * the icon black and hides the content, with change notifications for binding. Title is required,
 * so every construction must set it in an initializer.
 */
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace LANBERO.Mobile.Infrastructure.Controls.Models
{
    public class TabItem : INotifyPropertyChanged
    {
        private bool _isSelected;

        public required string Title { get; set; }

        public ImageSource Icon { get; set; }

        public ContentView Content { get; set; } = new ContentView();

        public Command NavigateCommand { get; set; }

        private Color _iconColor= Colors.Black;

        public TabItem()
        {
                
        }

        /// <summary>
        /// Moves a page's content and binding context into this tab's view, which stays hidden
        /// until the tab is selected.
        /// </summary>
        public TabItem(ContentPage page)
        {
            Content.Content = page.Content; // Directly assign content
            Content.BindingContext = page.BindingContext; // Preserve BindingContext
            Content.IsVisible = false; 
        }

        public Color IconColor
        {
            get => _iconColor;
            // Raises a change notification on every set, even when the color is the same.
            set
            {
                _iconColor = value;
                OnPropertyChanged(nameof(IconColor));
            }
        }

        public bool IsDefault { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The guard makes repeated sets do nothing. As a result, a tab built with the
                // parameterless constructor keeps its content visible until it is selected and
                // then deselected.
                if (_isSelected != value)
                {
                    _isSelected = value;

                    // Update Icon Color based on selection state
                    IconColor = _isSelected ? ResourceHelper.GetColor(StyleKeys.PrimaryColor) : Colors.Black;

                    // Show/Hide Content
                    Content.IsVisible = _isSelected;

                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
