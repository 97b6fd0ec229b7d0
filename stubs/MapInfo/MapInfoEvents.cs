// Stand-in for the MapInfo Pro host's events (MapInfo.Events): the host raises them through the
// Raise methods.
using MapInfo.Types;
using System;

namespace MapInfo.Events
{
    public static class MapInfoEvents
    {
        public static event EventHandler<KeyBoardEventArgs> KeyPressed;

        public static event EventHandler<ProgramsChangedEventArgs> ProgramsChanged;

        public static void RaiseKeyPressed(object sender, KeyBoardEventArgs e)
        {
            KeyPressed?.Invoke(sender, e);
        }

        public static void RaiseProgramsChanged(object sender, ProgramsChangedEventArgs e)
        {
            ProgramsChanged?.Invoke(sender, e);
        }
    }
}
