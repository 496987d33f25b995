/*
 * Provides a search box whose drop-down grid lists ItemsSource filtered by the typed text. The
 * default collection view of ItemsSource gets a case-insensitive substring test over every
 * property of each item, so any control showing the same collection sees the same filtered rows.
 * The grid appears while the text box has focus and hides when it loses focus. Picking a row
 * copies the properties named by CellValue and CellName into SelectedValueId and
 * SelectedValueName, raises the bubbling SelectedItem event and writes the name into the text box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObtaRex.UserControls
{
    /// <summary>
    /// Interaction logic for TextBoxSearch.xaml
    /// </summary>
    public partial class TextBoxSearch : UserControl
    {
        /// <summary>
        /// Null until ItemsSource is set to a collection; the focus and text handlers do nothing
        /// while it is null.
        /// </summary>
        private ICollectionView? _collectionView;

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(TextBoxSearch),
                                        new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty CellValueProperty =
            DependencyProperty.Register("CellValue", typeof(object), typeof(TextBoxSearch), new PropertyMetadata(null));

        public static readonly DependencyProperty CellNameProperty =
            DependencyProperty.Register("CellName", typeof(object), typeof(TextBoxSearch), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedValueIdProperty =
            DependencyProperty.Register("SelectedValueId", typeof(object), typeof(TextBoxSearch), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedValueNameProperty =
            DependencyProperty.Register("SelectedValueName", typeof(object), typeof(TextBoxSearch), new PropertyMetadata(null));

        public TextBoxSearch()
        {
            InitializeComponent();
            // The grid stays hidden until the text box gets focus.
            dgData.Visibility = Visibility.Hidden;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// GetDefaultView returns null for a null value; then no filter is set and _collectionView
        /// becomes null.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (TextBoxSearch)d;
            var collectionView = CollectionViewSource.GetDefaultView(e.NewValue);
            if (collectionView != null)
                collectionView.Filter = control.FilterData;
            control._collectionView = collectionView;
        }

        /// <summary>
        /// Empty text lets every item through. Otherwise an item passes when the lowercased
        /// ToString of any property value contains the lowercased text, so typing "ab" keeps an
        /// item whose Name is "CAB".
        /// </summary>
        private bool FilterData(object item)
        {
            if (string.IsNullOrEmpty(txtSearch.Text))
                return true;

            var properties = TypeDescriptor.GetProperties(item);
            foreach (PropertyDescriptor prop in properties)
            {
                var value = prop.GetValue(item);
                if (value != null && value.ToString().ToLower().Contains(txtSearch.Text.ToLower()))
                    return true;
            }
            return false;
        }
        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            // Counts the items that pass the current filter. When the text matches none of them,
            // the chosen id and name are cleared so the selection does not outlive text that no
            // longer matches.
            if (_collectionView != null && _collectionView.Cast<object>().Count(item => _collectionView.Filter(item)) == 0)
            {
                SelectedValueId = null;
                SelectedValueName = null;
                dgData.Visibility = Visibility.Hidden;
            }
            else
                dgData.Visibility = Visibility.Hidden;
        }
        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            dgData.Visibility = Visibility.Visible;
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_collectionView != null)
            {
                // Installs a filter with the same test as FilterData, which reads txtSearch.Text
                // on each call; Refresh re-runs it over every item for the new text.
                _collectionView.Filter = item =>
                {
                    if (string.IsNullOrEmpty(txtSearch.Text))
                        return true;

                    var properties = TypeDescriptor.GetProperties(item);
                    foreach (PropertyDescriptor prop in properties)
                    {
                        var value = prop.GetValue(item);
                        if (value != null && value.ToString().ToLower().Contains(txtSearch.Text.ToLower()))
                            return true;
                    }

                    return false;
                };
                _collectionView.Refresh();
            }
        }

        /// <summary>
        /// Also runs with a null SelectedItem, and then nothing is changed.
        /// </summary>
        private void dgData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = dgData.SelectedItem;            
            // CellValue and CellName must be set before a row is picked, because both are
            // converted with ToString here.
            string _cellValueTemp = CellValue.ToString();
            string _cellNameTemp = CellName.ToString();

            if (selectedItem != null)
            {
                var properties = TypeDescriptor.GetProperties(selectedItem);
                // The lookup ignores case, so a CellValue of "id" finds a property named "ID". A
                // name with no matching property leaves the old value in place.
                var propertyValue = properties.Find(_cellValueTemp, true);
                if (propertyValue != null)
                    SetValue(SelectedValueIdProperty, propertyValue.GetValue(selectedItem));
                var propertyName = properties.Find(_cellNameTemp, true);
                if (propertyName != null)
                    SetValue(SelectedValueNameProperty, propertyName.GetValue(selectedItem)?.ToString());
                // Raised after both values are stored, so handlers read the new selection.
                RaiseEvent(new RoutedEventArgs(SelectedItemEvent, this));
                // Setting the text fires txtSearch_TextChanged, which filters the list again by
                // the selected name.
                txtSearch.Text = propertyName is not null ? propertyName.GetValue(selectedItem)?.ToString() : null;
                dgData.Visibility = Visibility.Hidden;
            } 
        }

        /// <summary>
        /// Holds the name of the item property that is copied into SelectedValueId.
        /// </summary>
        public object CellValue
        {
            get => GetValue(CellValueProperty);
            set => SetValue(CellValueProperty, value);
        }
        /// <summary>
        /// Holds the name of the item property that is copied into SelectedValueName as text.
        /// </summary>
        public object CellName
        {
            get => GetValue(CellNameProperty);
            set => SetValue(CellNameProperty, value);
        }
        public object SelectedValueId
        {
            get => GetValue(SelectedValueIdProperty);
            set => SetValue(SelectedValueIdProperty, value);
        }
        public object SelectedValueName
        {
            get => GetValue(SelectedValueNameProperty);
            set => SetValue(SelectedValueNameProperty, value);
        }

        public event RoutedEventHandler SelectedItem
        {
            add { AddHandler(SelectedItemEvent, value); }
            remove { RemoveHandler(SelectedItemEvent, value); }
        }
        /// <summary>
        /// The event bubbles, so a parent element can handle SelectedItem from this control.
        /// </summary>
        public static readonly RoutedEvent SelectedItemEvent =
            EventManager.RegisterRoutedEvent("SelectedItem", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(TextBoxSearch));

    }
}
