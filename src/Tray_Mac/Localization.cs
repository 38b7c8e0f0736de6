/*
 * Looks up UI text by key in the embedded Tray_Mac.Strings resources for the current UI culture;
 * an unknown key gives null.
 */
using System.Resources;

namespace Tray_Mac
{
    public static class Localization
    {
        // Strings.restext, embedded in the program.
        private static readonly ResourceManager Strings = new ResourceManager("Tray_Mac.Strings", typeof(Localization).Assembly);

        public static string LocStr(string key)
        {
            return Strings.GetString(key);
        }
    }
}
