// Plays MapInfo Pro's part with the stand-in from stubs/. It builds a small ribbon,
// loads the add-in as the host does and shows a window with what the add-in put into the title bar.
using MapInfo.Events;
using MapInfo.Types;
using System;
using System.AddIn.Pipeline;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuickSearchExample
{
    public static class Program
    {
        /// <summary>
        /// WPF windows and the Application run below need a single-threaded apartment on the main
        /// thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The ribbon, backstage and MapBasic applications are all filled in before the add-in
            // is initialized, so the add-in finds them in place when Initialize runs.
            var host = new MapInfoPro();
            host.Ribbon.Tabs.Add(new RibbonTab
            {
                Name = "TabHome",
                Caption = "Home",
                Groups =
                {
                    new RibbonControlGroup
                    {
                        Caption = "File",
                        IsLauncherVisible = true,
                        Controls =
                        {
                            new RibbonButton { Caption = "Open Table", Keywords = "load,browse", ToolTip = new RibbonToolTip { ToolTipText = "Open a table from disk" } },
                            new RibbonButton { Caption = "Close All", ToolTip = new RibbonToolTip { ToolTipText = "Close every open table" } },
                        },
                    },
                },
            });
            host.Ribbon.Tabs.Add(new RibbonTab
            {
                Name = "TabMap",
                Caption = "Map",
                Groups =
                {
                    new RibbonControlGroup
                    {
                        Caption = "Navigate",
                        Controls =
                        {
                            new RibbonButton { Caption = "Zoom In", Keywords = "magnify,enlarge", ToolTip = new RibbonToolTip { ToolTipText = "Zoom in on the map" } },
                            new RibbonButton { Caption = "Pan", Keywords = "move,drag", ToolTip = new RibbonToolTip { ToolTipText = "Move the map" } },
                        },
                    },
                },
            });
            var options = ((RibbonBackStage)host.BackStage).OptionTab;
            options.Caption = "Options";
            options.Controls.Add(new RibbonButton { Caption = "Display Preferences", ToolTip = new RibbonToolTip { ToolTipText = "Units, fonts and colours" } });

            // Initialize looks this entry up by the name passed to it, matching MbxFileName or
            // MbxPath without regard to case. Without it ThisApplication would be null, and the
            // context menu handler reads its Menu.
            var quickSearch = new MapBasicApplication { Name = "QuickSearch", MbxFileName = "QuickSearchAddin.mbx", MbxPath = @"C:\Apps\QuickSearchAddin.mbx", Description = "Finds commands", ImageUri = "QuickSearch.png", Handle = new UIntPtr(1), IsAboutSupported = true };
            host.MapBasicApplications.Add(quickSearch);
            // It is added to both lists. GetMapBasicApplication takes the first match across them,
            // and the tests expect an application in both lists to be listed once, enabled.
            host.RegisteredMapbasicApplication.Add(quickSearch);
            // This one is registered only, with no handle, and the tests expect such an
            // application to be listed but disabled.
            host.RegisteredMapbasicApplication.Add(new MapBasicApplication { Name = "Grid Maker", MbxFileName = "GridMaker.mbx", MbxPath = @"C:\Apps\GridMaker.mbx", Description = "Makes grids", ImageUri = "GridMaker.png" });

            var addIn = new QuickSearchAddin.QuickSearchAddin();
            addIn.Initialize(host, "QuickSearchAddin.mbx");

            // Single throws unless the add-in has put exactly one custom control and one button
            // into the title bar.
            var titleBar = ((RibbonControlGroup)host.TitleBar).Controls;
            var search = titleBar.OfType<RibbonCustomControl>().Single();
            var focusButton = titleBar.OfType<RibbonButton>().Single();
            // The custom control carries the add-in's view as a contract, and the adapter turns it
            // back into a WPF element shown as the window's content.
            var window = new Window
            {
                Title = "MapInfo Pro",
                Width = 640,
                Height = 160,
                Content = FrameworkElementAdapters.ContractToViewAdapter(search.Content.Contract),
                ContextMenu = new ContextMenu(),
            };

            // The menu is rebuilt on every opening, so its captions and check marks follow the
            // add-in's menu as it is now. Entries that are not context-menu items get no check
            // mark and no command.
            window.ContextMenuOpening += (s, e) =>
            {
                window.ContextMenu.Items.Clear();
                var menu = addIn.ThisApplication.Menu.Controls;
                for (var i = 0; i < menu.Count; i++)
                {
                    var item = menu[i] as IContextMenuMenuItem;
                    window.ContextMenu.Items.Add(new MenuItem { Header = menu[i].Caption, IsChecked = item?.IsChecked == true, Command = item?.Command });
                }
            };
            // Spaces are stripped before parsing, so a gesture written as "Ctrl + Q" is read as
            // "Ctrl+Q". The button must have a KeyGesture, and its command is then bound to that
            // gesture on the window.
            var gesture = (KeyGesture)new KeyGestureConverter().ConvertFromInvariantString(focusButton.KeyGesture.Replace(" ", ""));
            window.InputBindings.Add(new KeyBinding(focusButton.Command, gesture));
            window.PreviewKeyDown += (s, e) =>
            {
                // Keys that the add-in raises again carry timestamp 0: they are not the host's.
                if (e.Timestamp == 0)
                {
                    return;
                }
                // Each host key goes to the add-in through KeyPressed. If a handler sets Handled,
                // WPF routes the key no further.
                var args = new KeyBoardEventArgs(e.Key);
                MapInfoEvents.RaiseKeyPressed(host, args);
                e.Handled = args.Handled;
            };
            // ProgramsChanged is raised once, when the window has loaded; nothing else here raises
            // it.
            window.Loaded += (s, e) => MapInfoEvents.RaiseProgramsChanged(host, new ProgramsChangedEventArgs());
            // Unload runs when the window closes, before Run returns.
            window.Closed += (s, e) => addIn.Unload();

            new Application().Run(window);
        }
    }
}
