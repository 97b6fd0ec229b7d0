// Stand-in for the MapInfo Pro host's type interfaces (MapInfo.Types): only the members that the
// add-in calls, so that it builds and runs without the host.
using System;
using System.AddIn.Contract;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace MapInfo.Types
{
    public interface IMapInfoPro
    {
        IControlGroup TitleBar { get; }
        IRibbon Ribbon { get; }
        IRibbonBackStage BackStage { get; }
        IList<IMapBasicApplication> MapBasicApplications { get; }
        IList<IMapBasicApplication> RegisteredMapbasicApplication { get; }
        IMapBasicApplication GetMapBasicApplication(string mbxname);
        void OpenHelp(int helpContextId);
        void RunMapBasicCommand(string command, bool interactive);
        void LogEvent(string source, string eventName, Dictionary<string, string> properties);
    }

    public interface IMapBasicApplication
    {
        string Name { get; }
        string MbxFileName { get; }
        string MbxPath { get; }
        string Description { get; }
        string ImageUri { get; }
        UIntPtr Handle { get; }
        bool HasDefaultCommand { get; }
        void DefaultCommand();
        bool IsAboutSupported { get; }
        void About(object parameter);
        IControlGroup Menu { get; }
    }

    public interface IRibbon
    {
        IList<IRibbonTab> Tabs { get; }
        IList<IRibbonContextualTabGroup> ContextualTabGroups { get; }
        void SetActiveTab(string tabName);
    }

    public interface IRibbonContextualTabGroup
    {
        IList<IRibbonTab> Tabs { get; }
    }

    public interface IRibbonTab
    {
        string Name { get; }
        string Caption { get; }
        IList<IRibbonControlGroup> Groups { get; }
    }

    public interface IRibbonBackStage
    {
        IControlGroup GetBackStageOptionTab();
    }

    public interface IControl
    {
    }

    public interface IRibbonItem : IControl
    {
        string Caption { get; set; }
        bool Visible { get; }
        bool Enabled { get; }
        IRibbonToolTip ToolTip { get; }
    }

    public interface IMapInfoControl : IRibbonItem
    {
        double Width { get; set; }
        double Height { get; set; }
        double RightMargin { get; set; }
        double ActualWidth { get; }
        double ActualHeight { get; }
        Point ScreenCoordinates { get; }
        string Keywords { get; }
    }

    public interface IMapInfoControlCollection
    {
        int Count { get; }
        IMapInfoControl this[int index] { get; }
        IMapInfoControl Add(string name, string caption, ControlType type);
        IMapInfoControl Insert(int index, string name, string caption, ControlType type);
        bool Remove(IMapInfoControl control);
    }

    public interface IControlGroup : IMapInfoControl
    {
        IMapInfoControlCollection Controls { get; }
    }

    public interface ICommandControl : IMapInfoControl
    {
        ICommand Command { get; set; }
        void ExecuteCommand();
    }

    public interface IImageControl : IMapInfoControl
    {
        Uri SmallIcon { get; }
    }

    public interface IRibbonButtonControl : ICommandControl, IImageControl
    {
        string KeyGesture { get; set; }
    }

    public interface IRibbonCustomControl : IMapInfoControl
    {
        void SetContent(NativeHandleContractInsulator content);
    }

    public interface IContextMenuMenuItem : IControlGroup, ICommandControl
    {
        bool IsChecked { get; set; }
    }

    public interface IRibbonMenuItemControl : IContextMenuMenuItem
    {
    }

    public interface IRibbonGalleryControl : IMapInfoControl
    {
        IList<IControlGroup> Groups { get; }
        IList<IRibbonMenuItemControl> MenuItems { get; }
    }

    public interface IRibbonControlGroup : IControlGroup
    {
        bool IsLauncherVisible { get; }
        IRibbonToolTip LauncherToolTip { get; }
        void ExecuteCommand();
    }

    public interface IRibbonToolTip
    {
        string ToolTipText { get; }
        string ToolTipDescription { get; }
        string ToolTipDisabledText { get; }
    }

    public enum ControlType { RibbonButton, CustomControl, ContextMenuMenuItem }

    public class KeyBoardEventArgs : EventArgs
    {
        public KeyBoardEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }

        /// <summary>
        /// Set by a handler that has dealt with the key, so that the host leaves it alone.
        /// </summary>
        public bool Handled { get; set; }
    }

    public class ProgramsChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Carries a WPF view's contract across to the host, which reads it back from Contract.
    /// </summary>
    public class NativeHandleContractInsulator
    {
        public NativeHandleContractInsulator(INativeHandleContract contract)
        {
            Contract = contract;
        }

        public INativeHandleContract Contract { get; }
    }

    public static class CommandExtensions
    {
        /// <summary>
        /// The host takes the command as it is here: there is no boundary between the add-in and the stand-in host.
        /// </summary>
        public static ICommand ViewToContractAdapter(this ICommand command)
        {
            return command;
        }
    }
}
