using AutoCompleteTextBox;
using MapInfo.Events;
using MapInfo.Types;
using Mapinfo.MiPro.Help;
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace QuickSearchAddin
{
  /// <summary>
  /// Represents the add-in object for the QuickSearchAddin add-in...
  /// </summary>
  public class QuickSearchAddin : MapInfoProAddInBase
  {
    /// <summary>
    /// Gets the version.
    /// </summary>
    public static string GetVersion()
    {
      return _versionString;
    }

    /// <summary>
    /// The file name of the local command data.
    /// </summary>
    public const string SearchDataFile = "keyword_{0}.csv";

    private bool _bEnableHighLight = Settings.Default.Enable_Command_Highlight;
    public static string IsoLangcode = "en";

    /// <summary>
    /// Help Id = 101105.
    /// </summary>
    public const int HelpContextId = 101105;

    /// <summary>
    /// Point to the main AddIn directory - the one that is created by MapInfo
    /// </summary>
    internal static string AddInDirectory;
    /// <summary>
    /// Point to the directory of the host executable
    /// </summary>
    public static string ModuleDirectory;

    /// <summary>
    /// For highlighting active items.
    /// </summary>
    private HighLight _highLightPopup;
    /// <summary>
    /// Context menu item to enable / disable highlighting.
    /// </summary>
    private IContextMenuMenuItem _enableHighlightMenuItem;

    /// <summary>
    /// Dummy button for getting focus to the search box.
    /// </summary>
    private IRibbonButtonControl _dummyBtn;

    /// <summary>
    /// For search.
    /// </summary>
    private SearchBarControl _cmdSearch;
    private HelpViewerInvoker _helpViewerInvoker;

    private static readonly string _versionString = typeof(QuickSearchAddin).Assembly.GetName().Version.ToString();
    private IMapInfoControl _customSearchBarControl;

    /// <summary>
    /// Called when MapInfo Pro loads this add-in.  Perform your add-in startup actions here.  Do not display any UI.
    /// </summary>
    public override void Initialize(IMapInfoPro mapInfoApplication, string mbxname)
    {
      base.Initialize(mapInfoApplication, mbxname);

      IsoLangcode = System.Globalization.CultureInfo.CurrentUICulture.Name;
      _highLightPopup = new HighLight();

      // The trailing backslash lets callers append a file name directly to AddInDirectory.
      AddInDirectory = String.Format(@"{0}\", Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath));
      ModuleDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
      // Do remember to dispose of the events when you finish
      MapInfoEvents.KeyPressed += Events_KeyPressed;
      MapInfoEvents.ProgramsChanged += Events_ProgramsChanged;

      _enableHighlightMenuItem = ThisApplication.Menu.Controls.Add(
            "EnableHighlight", _bEnableHighLight ? Properties.Resources.EnableHighlightMenuItem_Disaled_Text : Properties.Resources.EnableHighlightMenuItem_Enabled_Text,
            ControlType.ContextMenuMenuItem) as IContextMenuMenuItem;
      if (_enableHighlightMenuItem != null)
      {
        _enableHighlightMenuItem.IsChecked = _bEnableHighLight;
        _enableHighlightMenuItem.Command = new DelegateCommand(OnHighLightEnabledClicked).ViewToContractAdapter();
      }

      // Insert a custom control as the first item in the title bar...
      _customSearchBarControl = mapInfoApplication.TitleBar.Controls.Insert(0, "CommandSearch", null, ControlType.CustomControl);
      if (_customSearchBarControl != null)
      {
        _customSearchBarControl.RightMargin = 2;
        _customSearchBarControl.Height = 20;
        // NaN lets WPF size the title-bar control to its content.
        _customSearchBarControl.Width = double.NaN;

        _cmdSearch = new SearchBarControl()
        {
          CommitCommand = new DelegateCommand(CmdSearch_CommandExecute, CmdSearch_CommandCanExecute),
          OpenToolHelpCommand = new DelegateCommand((o) => 
          {
            MapInfoApplication?.OpenHelp(HelpContextId);
          }),
          GetHelpCommand = new DelegateCommand((o) =>
          {
            if (!string.IsNullOrWhiteSpace(o?.ToString()))
            {
              // Looks for a help collection in a culture subfolder first, for example
              // "<ModuleDirectory>\en-US\MapInfoPro.qhc". If that file is missing, it falls back
              // to the one directly in ModuleDirectory.
              string qhcFilePath = string.Format(@"{0}\{1}\MapInfoPro.qhc", ModuleDirectory, IsoLangcode);
              if (File.Exists(qhcFilePath))
              {
                _helpViewerInvoker?.InvokeHelp(qhcFilePath, null, String.Format("{0}", o));
              }
              else
              {
                _helpViewerInvoker?.InvokeHelp(String.Format(@"{0}\MapInfoPro.qhc", ModuleDirectory), null, String.Format("{0}", o));
              }
            }
          }),
        };

        (_customSearchBarControl as IRibbonCustomControl)?.SetContent(new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(_cmdSearch)));
      }
      
      // Inserted at index 1, right after the search box at index 0. At zero size the button is
      // invisible, but its KeyGesture still works as a shortcut that moves focus into the search
      // box.
      _dummyBtn = mapInfoApplication.TitleBar.Controls.Insert(1, "CommandSearchDummyButton", null, ControlType.RibbonButton) as IRibbonButtonControl;
      if(_dummyBtn != null)
      {
        _dummyBtn.Width = 0;
        _dummyBtn.Height = 0;
        _dummyBtn.Command = (new DelegateCommand(FocusToSearch)).ViewToContractAdapter();
        _dummyBtn.KeyGesture = Properties.Resources.CommandSearchBox_Keyboard_Shortcut;
      }

      var qhcRoot = ModuleDirectory + "\\QT\\";
      // The help invoker is created only here. Until then the help command's null-conditional call
      // does nothing.
      _helpViewerInvoker = new HelpViewerInvoker(qhcRoot);
    }

    public void Refresh()
    {
      // Clearing the flag forces a new rebuild to be queued even when one is already pending.
      _pendingRefresh = false;
      Events_ProgramsChanged(this, null);
    }

    private bool _pendingRefresh;
    /// <summary>
    /// When a programme is either unloaded from MapInfo Pro or is complete, regenerate the list of commands the user can search for.
    /// </summary>
    private void Events_ProgramsChanged(object sender, MapInfo.Types.ProgramsChangedEventArgs e)
    {
      // This coalesces bursts of ProgramsChanged events. While a rebuild is queued, later events
      // only set the flag. The single queued rebuild runs at Background priority on the popup's
      // dispatcher.
      if (!_pendingRefresh)
      {
        _highLightPopup?.Dispatcher?.InvokeAsync(() =>
        {
          try
          {
            SearchDataFactory.RefereshSearchData(MapInfoApplication.Ribbon, MapInfoApplication.BackStage, MapInfoApplication.MapBasicApplications, MapInfoApplication.RegisteredMapbasicApplication);
          }
          finally
          {
            // The flag is reset in finally so a failed rebuild does not block every later one.
            _pendingRefresh = false;
          }
        }, DispatcherPriority.Background);
      }

      _pendingRefresh = true;
    }

    /// <summary>
    /// Handles forwarding of hotkeys to the MapInfo Pro host.
    /// </summary>
    private void Events_KeyPressed(object sender, KeyBoardEventArgs e)
    {
      // Simply check what element is currently focused. If there's something, explicitly forward keys to it.
      // Only about six keys to forward, so hand it.
      IInputElement ctrl = Keyboard.FocusedElement;
      if (ctrl != null)
      {
        // Keys are claimed up front. Only the final else hands a key back to the host.
        e.Handled = true;
        // A letter key pressed without Ctrl falls through the checks below and reaches the final
        // else, so the host still gets it.
        if (e.Key == Key.X)
        {
          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          {
            ApplicationCommands.Cut.Execute(null, ctrl);
            return;
          }
        }
        if (e.Key == Key.C)
        {
          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          {
            ApplicationCommands.Copy.Execute(null, ctrl);
            return;
          }
        }
        if (e.Key == Key.V)
        {
          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          {
            ApplicationCommands.Paste.Execute(null, ctrl);
            return;
          }
        }
        // Undo is bound to Ctrl+U and Redo to Ctrl+R here, not to Ctrl+Z and Ctrl+Y.
        if (e.Key == Key.U)
        {
          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          {
            ApplicationCommands.Undo.Execute(null, ctrl);
            return;
          }
        }
        if (e.Key == Key.R)
        {
          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          {
            ApplicationCommands.Redo.Execute(null, ctrl);
            return;
          }
        }
        if (e.Key == Key.F1)
        {
          MapInfoApplication?.OpenHelp(HelpContextId);
          return;
        }
        if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Home || e.Key == Key.End ||
          e.Key == Key.Delete || e.Key == Key.Back)
        {
          // Relatively simple keys - supply any KeyDown events to them.
          Visual visual = ctrl as Visual;
          if (visual != null)
          {
            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source != null)
            {
              // The synthesised event carries timestamp 0. It is raised on the focused element
              // only, so these keys move or delete but never insert text.
              ctrl.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, e.Key)
              {
                RoutedEvent = Keyboard.KeyDownEvent
              });
              return;
            }
          }
        }
        else if (e.Key == Key.Return || e.Key == Key.Up || e.Key == Key.Down)
        {
          // Tunnelling events - supply any PreviewKeyDown events to them.
          Visual visual = ctrl as Visual;
          if (visual != null)
          {
            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source != null)
            {
              ctrl.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, e.Key)
              {
                RoutedEvent = Keyboard.PreviewKeyDownEvent
              });
              return;
            }
          }
        }
        else
        {
          // Unhandled - leave it to the host.
          e.Handled = false;
        }
      }
    }

    private void OnHighLightEnabledClicked(object param)
    {
      // The new value is kept in memory only. Settings are written to disk in Unload.
      _bEnableHighLight = !_bEnableHighLight;
      Settings.Default.Enable_Command_Highlight = _bEnableHighLight;
      _enableHighlightMenuItem.IsChecked = _bEnableHighLight;
      // The caption names the action the next click performs: while highlighting is on, it shows
      // the disable text.
      _enableHighlightMenuItem.Caption = _bEnableHighLight ? Properties.Resources.EnableHighlightMenuItem_Disaled_Text :
        Properties.Resources.EnableHighlightMenuItem_Enabled_Text;
    }

    private void FocusToSearch(object param)
    {
      if (_cmdSearch != null && _customSearchBarControl != null)
      {
        FocusManager.SetFocusedElement(_cmdSearch, _cmdSearch.CommandSearchBox);
        Keyboard.Focus(_cmdSearch.CommandSearchBox);
      }
    }

    private bool CmdSearch_CommandCanExecute(object param)
    {
      // A null parameter and application entries are always executable. Any other entry needs a
      // non-null, enabled control.
      bool isEnabled = true;
      var m = param as SearchData;
      if (m != null && m.SearchDataCategory != SearchDataCategory.Applications)
      {
        // Check if the item is disabled...
        isEnabled = m.Control != null && m.Control.Enabled;
      }

      return isEnabled;
    }

    /// <summary>
    /// Callback to execute the selected search action.
    /// </summary>
    private void CmdSearch_CommandExecute(object param)
    {
      try
      {
        var m = param as SearchData;
        if (m != null)
        {
          MapInfoApplication.LogEvent(ThisApplication.Name, "SearchCommandExecuted", new Dictionary<string, string>() { { "SearchedItem", m.Caption } });
          if (m.SearchDataCategory == SearchDataCategory.Applications)
          {
            // The search is actually for a registered mapbasic app
            try
            {
              // For applications, Enabled is the stored running flag. A running app gets its
              // default command, or About if it has none. An app that is not running is started
              // with "run application" using the quoted Tag.
              if (m.Enabled)
              {
                // Check if about is supported
                var app = MapInfoApplication.GetMapBasicApplication(m.Tag);
                if (app?.HasDefaultCommand == true)
                {
                  app.DefaultCommand();
                }
                else if (app?.IsAboutSupported == true)
                {
                  app.About(null);
                }
              }
              else
              {
                MapInfoApplication.RunMapBasicCommand(string.Format("run application \"{0}\"", m.Tag), true);
              }
            }
            catch (Exception ex)
            {
              MessageBox.Show(ex.Message);
            }
          }
          else
          {
            // It's a ribbon item
            if (m.Control != null && m.Enabled)
            {
              try
              {
                // The highlight is shown only for the Ribbon category, whose Tag names the tab to
                // open, and only while highlighting is enabled.
                if (_bEnableHighLight && _highLightPopup != null && m.SearchDataCategory == SearchDataCategory.Ribbon)
                {
                  // Open the location of the control so it can be seen
                  MapInfoApplication.Ribbon.SetActiveTab(m.Tag);
                  // The parent item is framed when one is set; otherwise the control itself is.
                  if ((m.ParentControl ?? m.Control) is IMapInfoControl parentLocation)
                  {
                    // Having set the current active tab, the location must be retrieved fresh since the UI will have updated
                    var pt = parentLocation.ScreenCoordinates;
                    // A -1 on either axis is treated as having no screen position, and no popup is
                    // shown.
                    if (!pt.X.Equals(-1) && !pt.Y.Equals(-1))
                    {
                      var width = parentLocation.ActualWidth;
                      var height = parentLocation.ActualHeight;
                      _highLightPopup.BorderWidth = width;
                      _highLightPopup.BorderHeight = height;
                      _highLightPopup.PlacementRectangle = new Rect(pt, new Size(width, height));
                      _highLightPopup.Show();
                    }
                  }
                }

                // The command runs after the popup opens. The popup closes on its own timer.
                if (m.Control is ICommandControl iCommand)
                {
                  iCommand.ExecuteCommand();
                }
                else
                {
                  (m.Control as IRibbonControlGroup)?.ExecuteCommand();
                }
              }
              catch (Exception ex)
              {
                MessageBox.Show(ex.Message);
              }
            }
          }
        }
      }
      catch (Exception)
      { }
    }

    public static string GetMbResString(string stringDefine)
    {
      // The key is prefixed with "MB_", so "Title" looks up "MB_Title". A missing key yields an
      // empty string.
      return Properties.Resources.ResourceManager.GetString($"MB_{stringDefine}") ?? string.Empty;
    }

    /// <summary>
    /// Called when MapInfo Pro unloads this add-in.  Add code to clean up resources here.
    /// </summary>
    public override void Unload()
    {
      // Unsubscribing first stops new refreshes from being queued while the search data is being
      // disposed.
      MapInfoEvents.ProgramsChanged -= Events_ProgramsChanged;
      MapInfoEvents.KeyPressed -= Events_KeyPressed;
      try
      {
        // A failed save must not stop the controls below from being removed.
        Settings.Default.Save();
      }
      catch { }

      SearchDataFactory.DisposeSearchData();

      if (_customSearchBarControl != null)
      {
        MapInfoApplication.TitleBar.Controls.Remove(_customSearchBarControl);
      }

      if (_dummyBtn != null)
      {
        MapInfoApplication.TitleBar.Controls.Remove(_dummyBtn);
      }

      if (_enableHighlightMenuItem != null)
      {
        ThisApplication.Menu.Controls.Remove(_enableHighlightMenuItem);
      }

      // With these fields null, the focus shortcut does nothing after unload.
      _dummyBtn = null;
      _cmdSearch = null;
      _customSearchBarControl = null;
    }
  }
}
