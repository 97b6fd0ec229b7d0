using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MapInfo.Types;
using Xunit;

namespace QuickSearchAddin.Tests
{
    /// <summary>
    /// The lists in SearchDataFactory are static, so every test that touches them stays in this class.
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// SearchDataFactory reads the keyword csv once, in its static constructor: the folder is set
        /// before any test touches it.
        /// </summary>
        static SearchTests()
        {
            // A fresh random folder is made for each run, so no csv left over from an earlier run
            // is read.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The file is named with the same "en" code that IsoLangcode is set to below. Of its
            // three rows, the tests expect "Zoom In" to gain magnify and enlarge and "Layer
            // Control" to gain overlay, but nothing from the control row.
            File.WriteAllText(Path.Combine(folder, "keyword_en.csv"), "zoom in,magnify,enlarge\nlayer,overlay\ncontrol,panel\n");
            QuickSearchAddin.AddInDirectory = folder;
            QuickSearchAddin.IsoLangcode = "en";
        }

        /// <summary>
        /// Builds one Home tab whose Table group shows its launcher and holds two buttons, one with
        /// a tooltip. It adds one backstage option, one running application and one that is only
        /// registered.
        /// </summary>
        private static MapInfoPro StandInApplication()
        {
            var app = new MapInfoPro();
            app.Ribbon.Tabs.Add(new RibbonTab
            {
                Name = "TabHome",
                Caption = "Home",
                Groups =
                {
                    new RibbonControlGroup
                    {
                        Caption = "Table",
                        IsLauncherVisible = true,
                        Controls =
                        {
                            new RibbonButton { Caption = "Open", ToolTip = new RibbonToolTip { ToolTipText = "Open a table" } },
                            new RibbonButton { Caption = "Close All" },
                        },
                    },
                },
            });
            ((RibbonBackStage)app.BackStage).OptionTab.Caption = "Options";
            ((RibbonBackStage)app.BackStage).OptionTab.Controls.Add(new RibbonButton { Caption = "Display Preferences" });
            // This entry is in MapBasicApplications with a non-zero handle, and the test below
            // expects it enabled. Grid Maker, registered only and with no handle, is expected
            // disabled.
            app.MapBasicApplications.Add(new MapBasicApplication { Name = "Quick Search", MbxPath = @"C:\Apps\QuickSearchAddin.mbx", ImageUri = "search.png", Handle = new UIntPtr(1) });
            app.RegisteredMapbasicApplication.Add(new MapBasicApplication { Name = "Grid Maker", MbxPath = @"C:\Apps\GridMaker.mbx", ImageUri = "grid.png" });
            return app;
        }

        private static void Index(IMapInfoPro app)
        {
            // Rebuilds all of SearchDataFactory's static lists from the given host.
            SearchDataFactory.RefereshSearchData(app.Ribbon, app.BackStage, app.MapBasicApplications, app.RegisteredMapbasicApplication);
        }

        private static List<SearchData> Suggest(string filter)
        {
            // The null-conditional passes a null result through, which a blank filter is expected
            // to give.
            return new SearchSuggestionProvider().GetSuggestions(filter)?.Cast<SearchData>().ToList();
        }

        private static string[] Captions(IEnumerable<ISearchData> entries)
        {
            // Ordinal sorting makes the assertions independent of the order the factory produced.
            return entries.Select(e => e.Caption).OrderBy(c => c, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void IndexesTheHostAndSuggestsMatches()
        {
            Index(StandInApplication());

            var table = Suggest("table");
            // Each caption joins group and control with an arrow. The group's visible launcher
            // becomes its own "Table → Launcher" entry, and each entry's Category is its tab's
            // caption.
            Assert.Equal(new[] { "Table → Close All", "Table → Launcher", "Table → Open" }, Captions(table));
            Assert.All(table, e => Assert.Equal("Home", e.Category));
            // "open a" matches only through the tooltip text "Open a table", which becomes the
            // entry's Description.
            Assert.Equal("Open a table", Assert.Single(Suggest("open a")).Description);

            var option = Assert.Single(Suggest("preferences"));
            // A backstage entry is captioned after the option tab and falls under "Backstage
            // Commands".
            Assert.Equal(("Options → Display Preferences", "Backstage Commands"), (option.Caption, option.Category));

            var running = Assert.Single(Suggest("quick"));
            Assert.Equal(("MapBasic Application", true), (running.Category, running.Enabled));
            Assert.False(Assert.Single(Suggest("grid")).Enabled);
        }

        private static MapInfoPro ApplicationWithTab(RibbonControlGroup group)
        {
            var app = new MapInfoPro();
            app.Ribbon.Tabs.Add(new RibbonTab { Name = "TabView", Caption = "View", Groups = { group } });
            return app;
        }

        [Fact]
        public void RibbonIndexSkipsHiddenAndBlankItemsAndChainsNestedCaptions()
        {
            // Of these five controls, only Open and the Csv inside Import should be indexed.
            // Hidden or whitespace-captioned items are skipped, and a hidden group hides its
            // children. A nested group adds its caption to the chain but no entry of its own, and
            // this group has no launcher shown.
            var app = ApplicationWithTab(new RibbonControlGroup
            {
                Caption = "Table",
                Controls =
                {
                    new RibbonButton { Caption = "Open" },
                    new RibbonButton { Caption = "Hidden", Visible = false },
                    new RibbonButton { Caption = "  " },
                    new RibbonControlGroup { Caption = "Import", Controls = { new RibbonButton { Caption = "Csv" } } },
                    new RibbonControlGroup { Caption = "Secret", Visible = false, Controls = { new RibbonButton { Caption = "Inner" } } },
                },
            });
            // A hidden group drops its launcher and its children, even though IsLauncherVisible is
            // set.
            app.Ribbon.Tabs[0].Groups.Add(new RibbonControlGroup { Caption = "Gone", Visible = false, IsLauncherVisible = true, Controls = { new RibbonButton { Caption = "Lost" } } });
            var contextual = new RibbonContextualTabGroup();
            // Contextual tabs are indexed like ordinary tabs.
            contextual.Tabs.Add(new RibbonTab { Name = "TabLayout", Caption = "Layout", Groups = { new RibbonControlGroup { Caption = "Frame", Controls = { new RibbonButton { Caption = "Align" } } } } });
            app.Ribbon.ContextualTabGroups.Add(contextual);

            Index(app);

            Assert.Equal(new[] { "Frame → Align", "Table → Import → Csv", "Table → Open" }, Captions(SearchDataFactory.RibbonCommands));
            var align = (SearchData)SearchDataFactory.RibbonCommands.Single(e => e.Caption == "Frame → Align");
            // Tag holds the tab's Name, and Category holds its Caption.
            Assert.Equal(("TabLayout", "Layout"), (align.Tag, align.Category));
        }

        [Fact]
        public void ApplicationsAreListedEnabledWhenRunningAndDisabledWhenOnlyRegistered()
        {
            var running = new MapBasicApplication { Name = "Running", MbxPath = "running.mbx", ImageUri = "a.png", Handle = new UIntPtr(7) };
            var app = new MapInfoPro();
            app.MapBasicApplications.Add(running);
            // The same object sits in both lists. The expected result lists it once, enabled,
            // ahead of the registered-only Idle.
            app.RegisteredMapbasicApplication.Add(running);
            app.RegisteredMapbasicApplication.Add(new MapBasicApplication { Name = "Idle", MbxPath = "idle.mbx", ImageUri = "b.png" });

            Index(app);

            Assert.Equal(new[] { ("Running", true), ("Idle", false) }, SearchDataFactory.MbApplications.Select(e => (e.Caption, e.Enabled)));
        }

        [Fact]
        public void SecondRebuildReplacesTheLists()
        {
            Index(StandInApplication());
            // The second rebuild must replace the first, not add to it: still three ribbon
            // entries, one backstage entry and two applications.
            Index(StandInApplication());

            Assert.Equal(new[] { "Table → Close All", "Table → Launcher", "Table → Open" }, Captions(SearchDataFactory.RibbonCommands));
            Assert.Single(SearchDataFactory.BackstageCommands);
            Assert.Equal(2, SearchDataFactory.MbApplications.Count);
        }

        [Fact]
        public void KeywordsComeFromTheControlItsToolTipAndTheCsv()
        {
            Index(ApplicationWithTab(new RibbonControlGroup
            {
                Caption = "Map",
                Controls =
                {
                    new RibbonButton { Caption = "Zoom In", Keywords = "scale,ratio", ToolTip = new RibbonToolTip { ToolTipText = "Enlarge the map" } },
                    new RibbonButton { Caption = "Layer Control" },
                },
            }));

            // The expected order is the caption, then the control's comma-separated Keywords, then
            // the csv row's remaining words, then the tooltip text.
            Assert.Equal(new[] { "Map → Zoom In", "scale", "ratio", "magnify", "enlarge", "Enlarge the map" }, SearchDataFactory.RibbonCommands[0].Keywords);
            Assert.Equal(new[] { "Map → Layer Control", "overlay" }, SearchDataFactory.RibbonCommands[1].Keywords);
        }

        [Fact]
        public void SuggestionsIgnoreCaseAndSpacesAndNeedAFilter()
        {
            Index(StandInApplication());

            // A whitespace-only filter gives null rather than an empty list. Leading and trailing
            // spaces and letter case do not change what matches.
            Assert.Null(Suggest(" "));
            Assert.Equal(new[] { "Table → Close All", "Table → Launcher", "Table → Open" }, Captions(Suggest("  tABLE ")));
        }

        [Fact]
        public void SuggestionsComeRibbonBackstageApplicationsWithFiveOfEachAtMost()
        {
            // Every ribbon button matches "item" through the group caption, and every backstage
            // option through its own caption. Each application matches through its name or its
            // "Item maker" description, making seven, seven and eight matches.
            var group = new RibbonControlGroup { Caption = "Item" };
            var app = ApplicationWithTab(group);
            for (var i = 0; i < 7; i++)
            {
                group.Controls.Add(new RibbonButton { Caption = $"Ribbon {i}" });
                ((RibbonBackStage)app.BackStage).OptionTab.Controls.Add(new RibbonButton { Caption = $"Item {i}" });
                app.MapBasicApplications.Add(new MapBasicApplication { Name = $"Tool {i}", Description = "Item maker", ImageUri = "a.png" });
            }
            app.MapBasicApplications.Add(new MapBasicApplication { Name = "Item Viewer", Description = "Views", ImageUri = "a.png" });

            Index(app);

            var categories = Suggest("item").Select(e => e.SearchDataCategory).ToArray();
            // Results come grouped as ribbon, then backstage, then applications. All seven ribbon
            // matches remain, while backstage and applications are cut to five each.
            var expected = Enumerable.Repeat(SearchDataCategory.Ribbon, 7).Concat(Enumerable.Repeat(SearchDataCategory.Backstage, 5)).Concat(Enumerable.Repeat(SearchDataCategory.Applications, 5));
            Assert.Equal(expected, categories);
            // Only Item Viewer matches "viewer". "maker" matches the seven tools through their
            // description and gives five.
            Assert.Equal("Item Viewer", Assert.Single(Suggest("viewer")).Caption);
            Assert.Equal(5, Suggest("maker").Count);
        }
    }
}
