/*
 * Hands out one cached ARMenu, whose values are read as bool, int or float by index or name.
 */
using System;

namespace AR
{
    public class MainMenu
    {
        private static ARMenu m;
        public static ARMenu getMenu()
        {
            // Runs on every call, even once m is set.
            menu.MenuTemplate.CallMe();
            if (m == null)
            {
                // Fetched while m is still null; later calls reuse it.
                m = menu.MenuTemplate.getInstance();
            }
            return m;
        }
    }

    public interface ARMenu
    {
        Boolean getBool(int index);
        Boolean getBool(String name);
        int getInt(int index);
        int getInt(String name);
        int getIndex(String name);
        float getFloat(String name);
        float getFloat(int index);
    }
}
