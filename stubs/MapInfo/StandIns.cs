// Plain stand-in for the MapInfo Pro host: classes behind the interfaces in Types.cs that let the
// add-in run in the example and the tests. Host actions that have no screen here write one line to
// the console naming what was asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MapInfo.Types
{
    public class MapInfoPro : IMapInfoPro
    {
        public IControlGroup TitleBar { get; } = new RibbonControlGroup();
        public IRibbon Ribbon { get; } = new Ribbon();
        public IRibbonBackStage BackStage { get; } = new RibbonBackStage();
        public IList<IMapBasicApplication> MapBasicApplications { get; } = new List<IMapBasicApplication>();
        public IList<IMapBasicApplication> RegisteredMapbasicApplication { get; } = new List<IMapBasicApplication>();

        public IMapBasicApplication GetMapBasicApplication(string mbxname)
        {
            return MapBasicApplications.Concat(RegisteredMapbasicApplication).FirstOrDefault(a =>
                string.Equals(a.MbxPath, mbxname, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(a.MbxFileName, mbxname, StringComparison.OrdinalIgnoreCase));
        }

        public void OpenHelp(int helpContextId)
        {
            Console.WriteLine($"OpenHelp: {helpContextId}");
        }

        public void RunMapBasicCommand(string command, bool interactive)
        {
            // Here nothing runs and the interactive flag is ignored, whereas MapInfo Pro itself
            // executes the MapBasic command.
            Console.WriteLine($"RunMapBasicCommand: {command}");
        }

        public void LogEvent(string source, string eventName, Dictionary<string, string> properties)
        {
            Console.WriteLine($"LogEvent: {source} {eventName} {string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"))}");
        }
    }

    public class MapBasicApplication : IMapBasicApplication
    {
        public string Name { get; set; }
        public string MbxFileName { get; set; }
        public string MbxPath { get; set; }
        public string Description { get; set; }
        public string ImageUri { get; set; }
        public UIntPtr Handle { get; set; }
        public bool HasDefaultCommand { get; set; }
        public bool IsAboutSupported { get; set; }
        public IControlGroup Menu { get; } = new RibbonControlGroup();

        public void DefaultCommand()
        {
            Console.WriteLine($"DefaultCommand: {Name}");
        }

        public void About(object parameter)
        {
            Console.WriteLine($"About: {Name}");
        }
    }

    public class Ribbon : IRibbon
    {
        public IList<IRibbonTab> Tabs { get; } = new List<IRibbonTab>();
        public IList<IRibbonContextualTabGroup> ContextualTabGroups { get; } = new List<IRibbonContextualTabGroup>();
        public string ActiveTab { get; private set; }

        /// <summary>
        /// Only the name is recorded here, whereas the host's ribbon switches to that tab.
        /// </summary>
        public void SetActiveTab(string tabName)
        {
            ActiveTab = tabName;
        }
    }

    public class RibbonContextualTabGroup : IRibbonContextualTabGroup
    {
        public IList<IRibbonTab> Tabs { get; } = new List<IRibbonTab>();
    }

    public class RibbonTab : IRibbonTab
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public IList<IRibbonControlGroup> Groups { get; } = new List<IRibbonControlGroup>();
    }

    public class RibbonBackStage : IRibbonBackStage
    {
        public RibbonControlGroup OptionTab { get; } = new RibbonControlGroup();

        public IControlGroup GetBackStageOptionTab()
        {
            return OptionTab;
        }
    }

    public class RibbonToolTip : IRibbonToolTip
    {
        public string ToolTipText { get; set; }
        public string ToolTipDescription { get; set; }
        public string ToolTipDisabledText { get; set; }
    }

    /// <summary>
    /// Add and Insert create the control that the ControlType names; Add(control) takes any other.
    /// </summary>
    public class MapInfoControlCollection : List<IMapInfoControl>, IMapInfoControlCollection
    {
        public IMapInfoControl Add(string name, string caption, ControlType type)
        {
            var control = Create(name, caption, type);
            Add(control);
            return control;
        }

        public IMapInfoControl Insert(int index, string name, string caption, ControlType type)
        {
            var control = Create(name, caption, type);
            Insert(index, control);
            return control;
        }

        private static MapInfoControl Create(string name, string caption, ControlType type)
        {
            MapInfoControl control = type switch
            {
                ControlType.RibbonButton => new RibbonButton(),
                ControlType.CustomControl => new RibbonCustomControl(),
                _ => new ContextMenuMenuItem()
            };
            control.Name = name;
            control.Caption = caption;
            return control;
        }
    }

    public abstract class MapInfoControl : IMapInfoControl
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public IRibbonToolTip ToolTip { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double RightMargin { get; set; }
        public double ActualWidth { get; set; }
        public double ActualHeight { get; set; }
        public string Keywords { get; set; }

        /// <summary>
        /// There is no screen here: -1 on either axis means the control has no screen position.
        /// </summary>
        public double ScreenX { get; set; } = -1;
        public double ScreenY { get; set; } = -1;
        public Point ScreenCoordinates => new Point(ScreenX, ScreenY);
    }

    public abstract class CommandControl : MapInfoControl, ICommandControl
    {
        public ICommand Command { get; set; }

        public void ExecuteCommand()
        {
            Console.WriteLine($"ExecuteCommand: {Caption ?? Name}");
            Command?.Execute(null);
        }
    }

    public class RibbonButton : CommandControl, IRibbonButtonControl
    {
        public Uri SmallIcon { get; set; }
        public string KeyGesture { get; set; }
    }

    public class ContextMenuMenuItem : CommandControl, IContextMenuMenuItem
    {
        public bool IsChecked { get; set; }
        public MapInfoControlCollection Controls { get; } = new MapInfoControlCollection();
        IMapInfoControlCollection IControlGroup.Controls => Controls;
    }

    public class RibbonCustomControl : MapInfoControl, IRibbonCustomControl
    {
        public NativeHandleContractInsulator Content { get; private set; }

        public void SetContent(NativeHandleContractInsulator content)
        {
            Content = content;
        }
    }

    public class RibbonControlGroup : MapInfoControl, IRibbonControlGroup
    {
        public MapInfoControlCollection Controls { get; } = new MapInfoControlCollection();
        IMapInfoControlCollection IControlGroup.Controls => Controls;
        public bool IsLauncherVisible { get; set; }
        public IRibbonToolTip LauncherToolTip { get; set; }

        public void ExecuteCommand()
        {
            Console.WriteLine($"ExecuteCommand: launcher of {Caption ?? Name}");
        }
    }
}
