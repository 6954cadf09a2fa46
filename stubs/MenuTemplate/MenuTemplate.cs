// Stand-in for the mod-menu host that 001_AR hooks into (menu.MenuTemplate). The host itself is not
// part of this project; this plain replacement reads its named options from a small settings file,
// one "name=value" a line, in order (the order gives the index). The file is the one named by the
// environment variable AR_MENU_SETTINGS, else menu.settings beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace menu
{
    public class MenuTemplate : AR.ARMenu
    {
        private static MenuTemplate instance;
        private readonly List<string> names = new List<string>();
        private readonly List<string> values = new List<string>();

        public static string SettingsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("AR_MENU_SETTINGS");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "menu.settings") : path;
            }
        }

        // Called by the hook on every getMenu(): (re)reads the options, so a changed file is seen.
        public static void CallMe()
        {
            getInstance().Load(SettingsPath);
        }

        public static MenuTemplate getInstance()
        {
            if (instance == null)
            {
                instance = new MenuTemplate();
            }
            return instance;
        }

        private void Load(string path)
        {
            names.Clear();
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                names.Add(line.Substring(0, eq).Trim());
                values.Add(line.Substring(eq + 1).Trim());
            }
        }

        // -1 when the menu has no option of that name.
        public int getIndex(string name)
        {
            return names.IndexOf(name);
        }

        private string Value(int index)
        {
            return index >= 0 && index < values.Count ? values[index] : null;
        }

        public bool getBool(int index)
        {
            string v = Value(index);
            return v != null && (v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("on", StringComparison.OrdinalIgnoreCase));
        }

        public bool getBool(string name) { return getBool(getIndex(name)); }

        public int getInt(int index)
        {
            int result;
            return int.TryParse(Value(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public int getInt(string name) { return getInt(getIndex(name)); }

        public float getFloat(int index)
        {
            float result;
            return float.TryParse(Value(index), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
        }

        public float getFloat(string name) { return getFloat(getIndex(name)); }
    }
}
