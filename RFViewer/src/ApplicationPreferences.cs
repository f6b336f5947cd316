/*
 * Gives the whole process one shared preference store, kept in an XML file in the application data
 * folder, through static typed Get and Set calls that pass straight to it. The static constructor
 * creates and loads the store before any member is first used. SaveToFile persists the store.
 */
namespace RFViewer
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;

    using Shared;

    public static class ApplicationPreferences
    {
        /// <summary>
        /// These strings are the preference keys, so the text itself is what gets stored and looked
        /// up.
        /// </summary>
        public const string EnableLogging = "Enable Logging";
        public const string LoggingLevel = "Logging Level";
        public const string AlwaysSetOwnershipForCurrentRunningScan = "Always set ownership of Instrument and Controller to the current running scan.";
        public const string InstrumentExcludeList = "Instrument Exclude List";
        public const string AlwaysRefreshFarFieldWhenSmoothingChange = "Always refresh Far-Field when smoothing change.";

        private static readonly Preferences _preferences;

        static ApplicationPreferences()
        {
            // The file name is the executing assembly's name followed by ".xml".
            _preferences = new Preferences(EMPaths.ApplicationDataFolder(Assembly.GetExecutingAssembly().GetName().Name + ".xml"));
            _preferences.Load();
        }

        /// <summary>
        /// Passes the caller's variable by ref, so the store decides whether it is changed; the
        /// bool result comes from the store unchanged.
        /// </summary>
        public static bool Get(string name, ref bool value)
        {
            return _preferences.Get(name, ref value);
        }

        public static bool Get(string name, ref int value)
        {
            return _preferences.Get(name, ref value);
        }

        public static bool Get(string name, ref List<string> value)
        {
            return _preferences.Get(name, ref value);
        }

        public static void Set(string name, bool value)
        {
            _preferences.Set(name, value);
        }

        public static void Set(string name, int value)
        {
            _preferences.Set(name, value);
        }

        public static void Set(string name, List<string> value)
        {
            _preferences.Set(name, value);
        }

        public static void SaveToFile()
        {
            _preferences.Save();
        }
    }
}
