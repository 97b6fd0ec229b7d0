/*
 * Loads quick-search highlight settings from the add-in assembly's own configuration file into a
 * lazily created shared instance, with defaults of enabled, four seconds and blue. Each setting is
 * read in its own try block, so a missing key, an unparsable value or a failed configuration load
 * leaves that setting at its default. Save writes back only the enable flag, and only when its key
 * already exists in the file.
 */
using System.Configuration;
using System.Reflection;
using System.Windows.Media;

// ReSharper disable once CheckNamespace
namespace QuickSearchAddin
{
    public class Settings 
    {
        /// <summary>
        /// Created on the first read of Default and reused after that.
        /// </summary>
        private static Settings _default;

        /// <summary>
        /// Stays null if opening the configuration throws. The later reads then throw inside their
        /// try blocks and keep their defaults, and Save does nothing.
        /// </summary>
        private readonly Configuration _config;
        private readonly ColorConverter _colorConverter = new ColorConverter();
        private Settings()
        {
            Enable_Command_Highlight = true;
            Command_Highlight_TimeSpan_Seconds = 4;
            Command_Highlight_Color = Colors.Blue;
            try
            {
                // Access the .NET configuration file in the add-in folder

                _config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);

                KeyValueConfigurationElement enableCommandHighlight = _config.AppSettings.Settings["Enable_Command_Highlight"];
                // ReSharper disable once RedundantAssignment
                if (enableCommandHighlight != null && bool.TryParse(enableCommandHighlight.Value, out bool enableHighlight))
                {
                    Enable_Command_Highlight = enableHighlight;
                }
            }
            catch
            {
                Enable_Command_Highlight = true;
            }

            try
            {
                KeyValueConfigurationElement commandHighlightTime = _config.AppSettings.Settings["Command_Highlight_TimeSpan_Seconds"];
                // ReSharper disable once RedundantAssignment
                if (commandHighlightTime != null && int.TryParse(commandHighlightTime.Value, out int timeSpan))
                {
                    Command_Highlight_TimeSpan_Seconds = timeSpan;
                }
            }
            catch
            {
                Command_Highlight_TimeSpan_Seconds = 4;
            }

            try
            {
                KeyValueConfigurationElement commandHighlightBrush = _config.AppSettings.Settings["Command_Highlight_Brush"];
                if (commandHighlightBrush != null)
                {
                    // Accepts colour names such as "Red" or hex such as "#FF0000FF"; an invalid
                    // string throws and leaves the colour blue.
                    var converted = _colorConverter.ConvertFromInvariantString(commandHighlightBrush.Value);
                    if (converted != null)
                    {
                        Command_Highlight_Color = (Color)converted;
                    }
                }
            }
            catch
            {
                Command_Highlight_Color = Colors.Blue;
            }

        }

        public static Settings Default => _default ?? (_default = new Settings());

        public bool Enable_Command_Highlight { get; set; }

        public int Command_Highlight_TimeSpan_Seconds { get; set; }

        public Color Command_Highlight_Color { get; set; }

        /// <summary>
        /// Only Enable_Command_Highlight is written back; changed time span or colour values are
        /// not saved.
        /// </summary>
        public void Save()
        {
            //Save Items back that might have been edited
            try
            {
                KeyValueConfigurationElement enableCommandHighlight = _config.AppSettings.Settings["Enable_Command_Highlight"];
                if (enableCommandHighlight != null)
                {
                    enableCommandHighlight.Value = Enable_Command_Highlight.ToString();
                }


                // Modified mode writes only the properties that changed.
                _config.Save(ConfigurationSaveMode.Modified);
            }
            catch
            {
                // ignored
            }
        }
    }

}
