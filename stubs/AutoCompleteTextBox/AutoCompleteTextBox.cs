// Part of the small working replacement for the AutoCompleteTextBox control library: the text box
// that suggests entries as the user types.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AutoCompleteTextBox.Editors
{
    public interface ISuggestionProvider
    {
        IEnumerable GetSuggestions(string filter);
    }

    /// <summary>
    /// A TextBox that shows its Provider's suggestions for the typed text in a drop-down list. Up and
    /// Down move through the list; Enter or a click picks an entry, sets SelectedItem and runs
    /// CommitCommand with it.
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(AutoCompleteTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly ListBox _list = new ListBox();
        private readonly Popup _popup;

        public AutoCompleteTextBox()
        {
            _popup = new Popup { Child = _list, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false, MaxHeight = 400 };
            _list.PreviewMouseLeftButtonUp += (s, e) =>
            {
                if (ItemsControl.ContainerFromElement(_list, e.OriginalSource as DependencyObject) is ListBoxItem item)
                {
                    Commit(item.Content);
                }
            };

            var help = new MenuItem { Header = "Search Help" };
            help.Click += (s, e) => GetHelpCommand?.Execute(Text);
            var toolHelp = new MenuItem { Header = "Open Tool Help" };
            toolHelp.Click += (s, e) => OpenToolHelpCommand?.Execute(null);
            ContextMenu = new ContextMenu { Items = { help, toolHelp } };
        }

        public ISuggestionProvider Provider { get; set; }

        public DataTemplate ItemTemplate
        {
            get => _list.ItemTemplate;
            set => _list.ItemTemplate = value;
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public DelegateCommand CommitCommand { get; set; }

        public DelegateCommand OpenToolHelpCommand { get; set; }

        public DelegateCommand GetHelpCommand { get; set; }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            var suggestions = Provider?.GetSuggestions(Text)?.Cast<object>().ToList();
            _list.ItemsSource = suggestions;
            _popup.IsOpen = IsKeyboardFocused && suggestions?.Count > 0;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!_popup.IsOpen || _list.Items.Count == 0)
            {
                return;
            }

            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                var index = _list.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                _list.SelectedIndex = Math.Max(0, Math.Min(_list.Items.Count - 1, index));
                _list.ScrollIntoView(_list.SelectedItem);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter && _list.SelectedItem != null)
            {
                Commit(_list.SelectedItem);
                e.Handled = true;
            }
        }

        private void Commit(object item)
        {
            _popup.IsOpen = false;
            SelectedItem = item;
            if (CommitCommand?.CanExecute(item) == true)
            {
                CommitCommand.Execute(item);
            }
        }
    }
}
