/*
 * Holds the selected search item and a caption for binding. Each setter stores the value and
 * raises PropertyChanged with the property's name, even when the new value equals the old one.
 */
using System.ComponentModel;

namespace QuickSearchAddin
{
  public class SearchControlViewModel : INotifyPropertyChanged
  {
    private string _caption;
    private ISearchData _selectedCommand;

    public ISearchData SelectedCommand
    {
      get
      {
        return _selectedCommand;
      }
      set
      {
        _selectedCommand = value;
        RaisePropertyChanged("SelectedCommand");
      }
    }

    public string Caption
    {
      get
      {
        return _caption;
      }
      set
      {
        _caption = value;
        RaisePropertyChanged("Caption");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
      // If no handler is attached, nothing is raised.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
