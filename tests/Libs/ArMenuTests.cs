using System;
using System.IO;
using Xunit;

namespace Tests.Libs
{
    // Part 1's hook: AR.MainMenu.getMenu() hands out the menu host's one menu, and its values are the
    // ones the host's settings file holds (the host stand-in, stubs/MenuTemplate, reads the file named
    // by AR_MENU_SETTINGS on every getMenu).
    public class ArMenuTests
    {
        [Fact]
        public void GetMenuReturnsTheSameMenuWithTheSettingsValues()
        {
            string path = Path.Combine(Path.GetTempPath(), "ar-menu-" + Guid.NewGuid().ToString("N") + ".settings");
            string old = Environment.GetEnvironmentVariable("AR_MENU_SETTINGS");
            try
            {
                File.WriteAllLines(path, new[] { "# test menu", "godMode=on", "damage=7", "speed=1.5" });
                Environment.SetEnvironmentVariable("AR_MENU_SETTINGS", path);

                AR.ARMenu menu = AR.MainMenu.getMenu();
                Assert.True(menu.getBool("godMode"));
                Assert.Equal(7, menu.getInt("damage"));
                Assert.Equal(1, menu.getIndex("damage"));
                Assert.Equal(1.5f, menu.getFloat(2));
                Assert.Equal(-1, menu.getIndex("noSuchOption"));

                // A changed file is read again by the next getMenu, into the same menu.
                File.WriteAllLines(path, new[] { "godMode=off", "damage=9" });
                Assert.Same(menu, AR.MainMenu.getMenu());
                Assert.False(menu.getBool("godMode"));
                Assert.Equal(9, menu.getInt(1));
            }
            finally
            {
                Environment.SetEnvironmentVariable("AR_MENU_SETTINGS", old);
                File.Delete(path);
            }
        }
    }
}
