/*
 * Describes one search entry, which is either a ribbon item or a MapBasic application. Enabled
 * depends on the category: applications report the flag set through the setter, control groups
 * report whether their launcher is visible, other items report the control's Enabled, and an entry
 * without a control reports false. Dispose drops the control references and empties Keywords only
 * once.
 */
using MapInfo.Types;
using System;
using System.Collections.Generic;

namespace QuickSearchAddin
{
  /// <summary>
  /// The implementation of search data.
  /// </summary>
  public class SearchData : ISearchData, IDisposable
  {
    public SearchData()
    {
      Keywords = new List<string>();
    }

    public string Category { get; set; }

    public string Caption { get; set; }

    #region ISearchData

    public string Tag { get; set; }

    public string Description { get; set; }

    public string HowToEnable { get; set; }

    private bool _isAppRunning;

    public bool Enabled
    {
      get
      {
        // Only this branch reads the value from the setter; for other categories the stored value
        // is ignored.
        if (SearchDataCategory == SearchDataCategory.Applications)
        {
          return _isAppRunning;
        }
        if (Control != null)
        {
          var controlGroup = Control as IRibbonControlGroup;
          if (controlGroup != null)
          {
            return controlGroup.IsLauncherVisible;
          }
          return Control.Enabled;
        }
        return false;
      }
      set
      {
        _isAppRunning = value;
      }
    }

    public Uri Icon { get; set; }

    public List<string> Keywords { get; set; }

    internal IRibbonItem Control { get; set; }

    internal IRibbonItem ParentControl { get; set; }

    internal SearchDataCategory SearchDataCategory { get; set; }

    #endregion ISearchData

    #region IDisposable
    bool _disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      // The guard turns repeated Dispose calls into no-ops. The disposing argument is not
      // consulted.
      if (!_disposedValue)
      {
        Control = null;
        ParentControl = null;
        Keywords.Clear();

        _disposedValue = true;
      }
    }

    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
    }
    #endregion
  }
}
