/*
 * Hosts the search box and forwards its three command properties straight to CommandSearchBox, so
 * setting them here configures that inner box. Each control gets its own SearchControlViewModel as
 * data context.
 */
using System.Windows.Controls;

namespace QuickSearchAddin
{
  /// <summary>
  /// The control for the search.
  /// </summary>
  public partial class SearchBarControl : UserControl
  {
    public SearchBarControl()
    {
      InitializeComponent();
      // The view model is assigned after InitializeComponent, once the CommandSearchBox element
      // exists.
      DataContext = new SearchControlViewModel();
    }

    #region Properties

    public AutoCompleteTextBox.DelegateCommand CommitCommand
    {
      get => CommandSearchBox.CommitCommand;
      set => CommandSearchBox.CommitCommand = value;
    }

    public AutoCompleteTextBox.DelegateCommand OpenToolHelpCommand
    {
      get => CommandSearchBox.OpenToolHelpCommand;
      set => CommandSearchBox.OpenToolHelpCommand = value;
    }

    public AutoCompleteTextBox.DelegateCommand GetHelpCommand
    {
      get => CommandSearchBox.GetHelpCommand;
      set => CommandSearchBox.GetHelpCommand = value;
    }

    #endregion Properties
  }
}
