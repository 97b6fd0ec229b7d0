/*
 * Builds the in-memory index that quick search filters. It walks the ribbon tabs, contextual tab
 * groups, backstage option controls and MapBasic application lists, and turns visible, captioned
 * commands into ISearchData entries in three shared collections. A static constructor first loads
 * a per-language CSV whose lowercased first column is a command caption and whose remaining
 * columns are extra keywords; each command found later is enriched from that table.
 * RefereshSearchData disposes and clears the old entries before rebuilding, and DumpIControl and
 * DumpICommandControl recurse through nested groups and galleries, joining captions with an arrow
 * filler into breadcrumb captions. Exceptions are swallowed here rather than passed to callers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using MapInfo.Types;

// ReSharper disable once CheckNamespace
namespace QuickSearchAddin
{
    public static class SearchDataFactory
    {
        /// <summary>
        /// Separates breadcrumb segments in built captions, so a command "paste" in group
        /// "clipboard" becomes "Clipboard → Paste" after title-casing.
        /// </summary>
        private const char Filler = '→';
        /// <summary>
        /// Maps the lowercased first CSV column to an IEnumerable&lt;string&gt; of the remaining
        /// columns; filled once by the static constructor and only read afterwards, through
        /// GetKeywords.
        /// </summary>
        private static readonly Hashtable KeywordsTable = new Hashtable();

        /// <summary>
        /// These public static collections are shared with SearchSuggestionProvider and are cleared
        /// and refilled in place rather than replaced, so any CollectionChanged subscriber sees
        /// each rebuild.
        /// </summary>
        public static ObservableCollection<ISearchData> RibbonCommands = new ObservableCollection<ISearchData>();
        public static ObservableCollection<ISearchData> BackstageCommands = new ObservableCollection<ISearchData>();
        public static ObservableCollection<ISearchData> MbApplications = new ObservableCollection<ISearchData>();
        
        /// <summary>
        /// Runs once, before the class is first used. The ISO language code is inserted into the
        /// SearchDataFile format, so each UI language can have its own keyword file; if none exists
        /// the table stays empty and commands get no CSV keywords.
        /// </summary>
        static SearchDataFactory()
        {
            //Read Keyword 
            try
            {
                string fileName = Path.Combine(QuickSearchAddin.AddInDirectory, string.Format(QuickSearchAddin.SearchDataFile, QuickSearchAddin.IsoLangcode));
                if (File.Exists(fileName))
                {
                    using (TextReader sr = new StreamReader(fileName))
                    {
                        string line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            string[] words = line.Split(',');
                            // A line without a comma splits into one element and is skipped, and a
                            // repeated key keeps its first line; "paste,clipboard,insert" becomes
                            // key "paste" with keywords "clipboard" and "insert".
                            if (words.Length <= 1 || KeywordsTable.ContainsKey(words[0].ToLower())) continue;
                            
                            KeywordsTable.Add(words[0].ToLower(), words.Skip(1));
                        }

                    }
                
                }
            }
            catch
            {
                // A read failure empties the table instead of leaving it half filled.
                KeywordsTable.Clear();
            }
        }

        /// <summary>
        /// Tries the whole key first, then splits it on separators and returns the keywords of the
        /// first word that is a key, or null if none is. For example "zoom in" with no exact entry
        /// splits into "zoom" and "in", and if "zoom" is a key its list is returned. Callers pass
        /// lowercased captions so they match the lowercased keys.
        /// </summary>
        private static IEnumerable<string> GetKeywords(string key)
        {
            IEnumerable<string> results = null;
            if (KeywordsTable.ContainsKey(key))
            {
                results = (IEnumerable<string>)KeywordsTable[key];
            }
            else
            {
                string[] names = key.Split(new[] { ' ', ',', '&', ';', '-', '_' });
                foreach (var n in names.Where(n => KeywordsTable.ContainsKey(n)))
                {
                    results = (IEnumerable<string>)KeywordsTable[n];
                    break;
                }
            }
            return results;
        }

        /// <summary>
        /// Disposes every entry before emptying the collections. If a Dispose call throws, the
        /// remaining loops and the Clear calls are skipped and the exception is swallowed.
        /// </summary>
        public static void DisposeSearchData()
        {
            try
            {
                foreach (var d in RibbonCommands)
                {
                    d.Dispose();
                }
                foreach (var d in BackstageCommands)
                {
                    d.Dispose();
                }
                foreach (var d in MbApplications)
                {
                    d.Dispose();
                }
                MbApplications.Clear();
                BackstageCommands.Clear();
                RibbonCommands.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds all three collections from scratch. Any argument may be null, and its section
        /// is then skipped. Entries are appended in the order backstage, ribbon tabs, contextual
        /// tabs, running apps, registered apps, and that order is kept when suggestions are listed.
        /// </summary>
        public static void RefereshSearchData(IRibbon ribbon, IRibbonBackStage backstage, IList<IMapBasicApplication> runningApps, IList<IMapBasicApplication> regisApps)
        {
            try
            {
                DisposeSearchData();

                var backstageTab = backstage?.GetBackStageOptionTab();
                if (backstageTab != null)
                {
                    var collection = backstageTab.Controls;
                    for (var i = 0; i < collection.Count; i++)
                    {
                        // Backstage controls get an empty tab name, the option tab caption as the
                        // breadcrumb base and a fixed resource category, and DumpICommandControl
                        // routes them to BackstageCommands.
                        DumpIControl(collection[i], string.Empty, backstageTab.Caption, Properties.Resources.Backstage_Commands_Category_Text, null, SearchDataCategory.Backstage);
                    }

                }

                if (ribbon != null)
                {
                    DumpTabs(ribbon.Tabs);

                    // Contextual tab groups are scanned after the regular tabs, so their commands
                    // follow in RibbonCommands.
                    foreach (var contextTabGroup in ribbon.ContextualTabGroups)
                    {
                        DumpTabs(contextTabGroup.Tabs);
                    }
                }

                
                if (runningApps != null)
                {
                    foreach (var app in runningApps)
                    {
                        // Each app has its own try block, so one app whose ImageUri makes the Uri
                        // constructor throw (null or malformed) is left out without stopping the
                        // others.
                        try
                        {
                            // Running apps are enabled. Tag holds the MBX path, the caption falls
                            // back to the file name, and the description falls back to the path.
                            SearchData data = new SearchData
                            {
                                Caption = app.Name ?? app.MbxFileName,
                                Tag = app.MbxPath,
                                Description = app.Description ?? app.MbxPath,
                                Category = Properties.Resources.MB_Application_Category_Text,
                                SearchDataCategory = SearchDataCategory.Applications,
                                Icon = new System.Uri(app.ImageUri,System.UriKind.RelativeOrAbsolute),
                                Enabled = true
                            };
                            
                            MbApplications.Add(data);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }

                if (regisApps != null)
                {
                    foreach (var app in regisApps)
                    {
                        try
                        {
                            if (app.Handle != System.UIntPtr.Zero)
                            {
                                continue; // Ignore running instance
                            }

                            // Registered apps that passed the Handle check are added with Enabled
                            // false, unlike the running ones above.
                            SearchData data = new SearchData
                            {
                                Caption = app.Name ?? app.MbxFileName,
                                Tag = app.MbxPath,
                                Description = app.Description ?? app.MbxPath,
                                Category = Properties.Resources.MB_Application_Category_Text,
                                SearchDataCategory = SearchDataCategory.Applications,
                                Icon = new System.Uri(app.ImageUri, System.UriKind.RelativeOrAbsolute),
                                Enabled = false
                            };

                            MbApplications.Add(data);
                        }
                        catch (System.Exception)
                        {
                        }
                    }

                }
            }
            catch (System.Exception)
            {
               
            }
        }

        /// <summary>
        /// Scans each tab's visible groups: every control is dumped with the group caption as the
        /// breadcrumb base and the tab caption as the category, and a group with a visible launcher
        /// also gets a synthetic entry. This method has no try block of its own, so an exception
        /// here ends the whole refresh in RefereshSearchData's outer catch, skipping the tabs and
        /// apps that follow.
        /// </summary>
        private static void DumpTabs(IList<IRibbonTab> tabs)
        {
            for (int t = 0; t < tabs.Count; t++)
            {
                var tab = tabs[t];
                var tabName = tab.Name;
                var tabCaption = tab.Caption;

                var groups = tab.Groups;
                for (var i = 0; i < groups.Count; i++)
                {
                    var controlGroup = groups[i];
                    if (!controlGroup.Visible)
                    {
                        continue;
                    }
                    var collection = controlGroup.Controls;
                    for (var j = 0; j < collection.Count; j++)
                    {
                        DumpIControl(collection[j], tabName, controlGroup.Caption, tabCaption, null, SearchDataCategory.Ribbon);
                    }
                    if (controlGroup.IsLauncherVisible)
                    {
                        // For a group captioned "Map Setup" this caption is "Map Setup → "
                        // followed by the launcher text, lowercased and then title-cased.
                        var data = new SearchData()
                        {
                            Caption = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(string.Format("{0} {1} {2}", controlGroup.Caption, Filler, Properties.Resources.Launcher_Caption).ToLower()),
                            ParentControl = null,
                            Tag = tabName,
                            SearchDataCategory = SearchDataCategory.Ribbon,
                            Category = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(tabCaption.ToLower())
                        };
                        data.Keywords.Add(Properties.Resources.Launcher_Caption);
                        // When a tooltip exists, its description replaces the built caption and
                        // its text becomes the description and a keyword.
                        IRibbonToolTip tooltip = controlGroup.LauncherToolTip;
                        if (tooltip != null)
                        {
                            data.Description = tooltip.ToolTipText;
                            data.Caption = tooltip.ToolTipDescription;

                            if (!string.IsNullOrWhiteSpace(data.Description))
                            {
                                data.Keywords.Add(data.Description);
                            }
                        }
                    
                        data.Keywords.Add(data.Caption);

                        data.HowToEnable = tooltip?.ToolTipDisabledText;
                        // The entry's Control is the group itself, since the launcher has no
                        // command control of its own.
                        data.Control = controlGroup;
                        data.Icon = MapInfoProAddInBase.PathToUri("pack://application:,,,/MapInfo.StyleResources;component/Images/Application/LauncherButton.png");
                        RibbonCommands.Add(data);
                    }

                }

            }
        }

        /// <summary>
        /// Dispatches one control. Non-ribbon or hidden items are dropped together with their whole
        /// subtree. Groups recurse with an extended breadcrumb, galleries recurse into their groups
        /// and menu items, and anything else is tried as a command. The first group reached becomes
        /// the parent of all its descendants through parent ?? controlGroup.
        /// </summary>
        private static void DumpIControl(IControl ctrl, string tabName, string baseString, string category, IMapInfoControl parent, SearchDataCategory searchDataCategory)
        {
            var ri = ctrl as IRibbonItem;
            if (ri == null)
            {
                return;
            }

            if (!ri.Visible)
                return;

            if (ctrl is IControlGroup controlGroup)
            {
                var cgCaption = ri.Caption;
                var controls = controlGroup.Controls;
                // A context-menu item that is not a ribbon menu item and has no children is a
                // clickable leaf, so it is indexed as a command rather than walked as a group.
                if (ctrl is IContextMenuMenuItem && !(ctrl is IRibbonMenuItemControl) && controls.Count == 0)
                {
                    DumpICommandControl(ri, tabName, baseString, category, parent ?? controlGroup, searchDataCategory);
                    return;
                }

                // The breadcrumb grows only when both parts have text: base "Clipboard" and group
                // "Paste" give "Clipboard → Paste", an empty base gives "Paste", and an empty
                // group caption keeps the base unchanged.
                DumpIMapInfoControlCollection(controls,
                    tabName,
                    string.IsNullOrWhiteSpace(cgCaption) ? baseString : (string.IsNullOrWhiteSpace(baseString) ? cgCaption : $"{baseString} {Filler} {cgCaption}"),
                    category,
                    parent ?? controlGroup,
                    searchDataCategory);
            }
            else if (ctrl is IRibbonGalleryControl galleryCtrl)
            {

                var groups = galleryCtrl.Groups;
                for (var j = 0; j < groups.Count; j++)
                {
                    // Gallery groups and menu items are dumped with the gallery as parent,
                    // replacing any outer parent.
                    DumpIControl(groups[j],
                        tabName,
                        baseString,
                        category,
                        galleryCtrl,
                        searchDataCategory);
                }

                var items = galleryCtrl.MenuItems;
                for (var j = 0; j < items.Count; j++)
                {
                    DumpICommandControl(items[j],
                        tabName,
                        baseString,
                        category,
                        galleryCtrl,
                        searchDataCategory);
                }

            }
            else
            {
                DumpICommandControl(ri, tabName, baseString, category, parent, searchDataCategory);
            }
        }

        /// <summary>
        /// Indexes one visible command with a non-blank caption. Keywords are added in order: the
        /// built caption, the control's own comma-separated keywords, the CSV keywords, then the
        /// tooltip text. Only ribbon entries keep ParentControl. Entries whose category is not
        /// Ribbon go to BackstageCommands, and the calls in this code pass only Ribbon or
        /// Backstage.
        /// </summary>
        private static void DumpICommandControl(IRibbonItem ribbonItem, string tabName, string baseString, string category, IMapInfoControl parent, SearchDataCategory searchDataCategory)
        {
            if (ribbonItem is ICommandControl)
            {
                if (!ribbonItem.Visible) //Skip
                {
                    return;
                }
                try
                {
                    // Lowercasing here serves both ToTitleCase, which leaves all-caps words alone,
                    // and GetKeywords, whose table keys are lowercased.
                    var text = ribbonItem.Caption?.ToLower();
                    if (string.IsNullOrWhiteSpace(text)) //Skip
                    {
                        return;
                    }

                    // Base "clipboard" and text "paste" give ToTitleCase("clipboard → paste"),
                    // which is "Clipboard → Paste".
                    var data = new SearchData
                    {
                        Caption = string.IsNullOrWhiteSpace(baseString) ? CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text) : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(string.Format("{0} {1} {2}", baseString, Filler, text).ToLower()),
                        ParentControl = searchDataCategory == SearchDataCategory.Ribbon ? parent : null,
                        Tag = tabName,
                        SearchDataCategory = searchDataCategory,
                        Category = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(category.ToLower())
                    };


                    data.Keywords.Add(data.Caption);

                    if (ribbonItem is IMapInfoControl mapInfoControl)
                    {
                        var keywords = mapInfoControl.Keywords;
                        // Get Keywords list from control if possible
                        if (!string.IsNullOrWhiteSpace(keywords))
                        {
                            // Control keywords are split on commas without trimming, so
                            // surrounding spaces stay in each keyword.
                            data.Keywords.AddRange(keywords.Split(','));
                        }
                    }

                    //Get static Keywords from csv
                    var kList = GetKeywords(text);
                    if (kList != null)
                    {
                        data.Keywords.AddRange(kList);
                    }

                    var toolTip = ribbonItem.ToolTip;
                    data.Description = toolTip?.ToolTipText;
                    if (!string.IsNullOrWhiteSpace(data.Description))
                    {
                        data.Keywords.Add(data.Description);
                    }
                    data.HowToEnable = toolTip?.ToolTipDisabledText;

                    // Control is null for ribbon items that are not IMapInfoControl.
                    data.Control = ribbonItem as IMapInfoControl;

                    if (ribbonItem is IImageControl imageCtrl)
                    {
                        // Some controls can not return an icon
                        try
                        {
                            data.Icon = imageCtrl.SmallIcon;
                        }
                        catch
                        {
                            data.Icon = null;
                        }
                    }

                    if (searchDataCategory == SearchDataCategory.Ribbon)
                    {
                        RibbonCommands.Add(data);
                    }
                    else
                    {
                        BackstageCommands.Add(data);
                    }
                    
                }
                catch (System.Exception )
                {
                }
            }
            
        }

        /// <summary>
        /// Applies DumpIControl to each member of a group's control collection, passing the same
        /// breadcrumb, category and parent to all of them.
        /// </summary>
        private static void DumpIMapInfoControlCollection(IMapInfoControlCollection collection, string tabName, string baseString, string category, IMapInfoControl parent, SearchDataCategory searchDataCategory)
        {
            for (var j = 0; j < collection.Count; j++)
            {
                DumpIControl(collection[j],
                    tabName,
                    baseString,
                    category,
                    parent,
                    searchDataCategory);
            }
        }
    }
}
