/*
 * Holds a search list and a chosen value, and raises PropertyChanged on each set so that bindings
 * to ItemsSource or SelectedValue update. Every assignment raises the event, even when the new
 * value equals the old one.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ObtaRex.UserControls
{
    public class TextBoxSearchViewModel : INotifyPropertyChanged
    {
        private IEnumerable<object> _itemsSource;
        private object _selectedValue;

        public IEnumerable<object> ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                _itemsSource = value;
                OnPropertyChanged("ItemsSource");
            }
        }

        public object SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                _selectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // No event is raised when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
