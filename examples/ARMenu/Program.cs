using System;
using System.Globalization;

namespace ARMenuExample
{
    // A caller of part 1: gets the menu from AR.MainMenu.getMenu() and prints the values of the
    // options it knows, by name. The menu host reads them from menu.settings beside the program, or
    // from the file named by AR_MENU_SETTINGS.
    public static class Program
    {
        public static void Main()
        {
            AR.ARMenu menu = AR.MainMenu.getMenu();
            Console.WriteLine("showFps (index " + menu.getIndex("showFps") + "): " + menu.getBool("showFps"));
            Console.WriteLine("frameRate (index " + menu.getIndex("frameRate") + "): " + menu.getInt("frameRate"));
            Console.WriteLine("speed (index " + menu.getIndex("speed") + "): " + menu.getFloat("speed").ToString(CultureInfo.InvariantCulture));
        }
    }
}
