/*
 * Describes one disposable search entry (a ribbon command, a backstage command or a MapBasic
 * application) and the keywords that suggestion filtering matches against.
 */
using System;
using System.Collections.Generic;

namespace QuickSearchAddin
{
    public interface ISearchData : IDisposable
    {
        List<string> Keywords { get; set; }

        string Caption { get; set; }
        
        string Category { get; set; }

        string Description { get; set; }

        string HowToEnable { get; set; }

        bool Enabled { get; set; }

        Uri Icon { get; set; }
    }

    public enum SearchDataCategory { Ribbon = 0, Backstage = 1, Applications = 2}
}
