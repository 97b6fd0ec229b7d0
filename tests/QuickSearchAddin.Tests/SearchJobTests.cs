using System;
using System.Collections.Generic;
using System.Linq;
using MapInfo.Types;
using QuickSearchAddin;
using Xunit;

namespace QuickSearchAddin.Tests
{
    /// <summary>
    /// The lists in SearchDataFactory are static, so every test that touches them stays in this class.
    /// </summary>
    public class SearchJobTests
    {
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
            app.MapBasicApplications.Add(new MapBasicApplication { Name = "Quick Search", MbxPath = @"C:\Apps\QuickSearchAddin.mbx", ImageUri = "search.png", Handle = new UIntPtr(1) });
            app.RegisteredMapbasicApplication.Add(new MapBasicApplication { Name = "Grid Maker", MbxPath = @"C:\Apps\GridMaker.mbx", ImageUri = "grid.png" });
            return app;
        }

        private static void Index(IMapInfoPro app)
        {
            SearchDataFactory.RefereshSearchData(app.Ribbon, app.BackStage, app.MapBasicApplications, app.RegisteredMapbasicApplication);
        }

        private static List<SearchData> Suggest(string filter)
        {
            return new SearchSuggestionProvider().GetSuggestions(filter)?.Cast<SearchData>().ToList();
        }

        private static string[] Captions(IEnumerable<ISearchData> entries)
        {
            return entries.Select(e => e.Caption).OrderBy(c => c, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void IndexesTheHostAndSuggestsMatches()
        {
            Index(StandInApplication());

            var table = Suggest("table");
            Assert.Equal(new[] { "Table → Close All", "Table → Launcher", "Table → Open" }, Captions(table));
            Assert.All(table, e => Assert.Equal("Home", e.Category));
            Assert.Equal("Open a table", Assert.Single(Suggest("open a")).Description);

            var option = Assert.Single(Suggest("preferences"));
            Assert.Equal(("Options → Display Preferences", "Backstage Commands"), (option.Caption, option.Category));

            var running = Assert.Single(Suggest("quick"));
            Assert.Equal(("MapBasic Application", true), (running.Category, running.Enabled));
            Assert.False(Assert.Single(Suggest("grid")).Enabled);
        }
    }
}
