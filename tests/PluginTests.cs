/*
 * Checks what the plug-in reports before any launch: its window id, its home-button answers and
 * its texts, with fall-back texts when no strings file exists. The assembly attribute turns off
 * parallel runs for every test class. This is needed because all the tests share the stub host's
 * static lists and properties and the files in the base folder.
 */
using System.Collections;
using System.IO;
using MediaPortal.GUI.Library;
using Xunit;
using HostConfig = MediaPortal.Configuration.Config;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaPortal.MultiShortcut.Tests
{
    public class PluginTests
    {
        private const string English12 = "Adds a home-menu button that runs up to three programs in order";

        /// <summary>
        /// A bare ISetupForm whose only meaningful answer is its window id, used to occupy ids.
        /// </summary>
        private class UsedId : ISetupForm
        {
            private readonly int _id;
            public UsedId(int id) { _id = id; }
            public int GetWindowId() => _id;
            public string PluginName() => null;
            public string Description() => null;
            public string Author() => null;
            public void ShowPlugin() { }
            public bool CanEnable() => true;
            public bool DefaultEnabled() => true;
            public bool HasSetup() => false;
            public bool GetHome(out string a, out string b, out string c, out string d) { a = b = c = d = null; return false; }
        }

        [Fact]
        public void LoadPicksAFreeWindowIdAndKeepsIt()
        {
            TestHost.Reset();
            ArrayList[] lists = { PluginManager.GUIPlugins, PluginManager.NonGUIPlugins, PluginManager.WakeablePlugins };
            // Ids 1000 to 8998 are spread over all three lists by id % 3: 1000 goes to
            // NonGUIPlugins, 1001 to WakeablePlugins and 1002 to GUIPlugins. So 8999 comes out
            // only if every list is searched.
            for (int id = 1000; id < 8999; id++)
            {
                lists[id % 3].Add(new UsedId(id));
            }

            try
            {
                MultiShortcut plugin = new MultiShortcut();

                Assert.Equal("MultiShortcut", plugin.PluginName());
                Assert.Equal(8999, plugin.GetWindowId());
                // The chosen id is expected under the entry pluginid, and a second instance must
                // report the same id.
                Assert.Equal("8999", TestHost.Stored("pluginid"));
                Assert.Equal(8999, new MultiShortcut().GetWindowId());
            }
            finally
            {
                // The lists are static, so they are emptied here whatever the outcome.
                foreach (ArrayList list in lists)
                {
                    list.Clear();
                }
            }
        }

        [Fact]
        public void HomeButtonGivesTheStoredImagesAndHidesWhenSet()
        {
            string text, image, imageFocus, picture;
            // menuhidden set to yes makes GetHome return false, yet the stored caption and images
            // are still handed back. With nothing stored, it returns true and the caption is "No
            // name".
            TestHost.Reset("caption", "Films", "buttonimage", "b.png", "buttonimagefocus", "bf.png", "picture", "hover_films", "menuhidden", "yes");

            Assert.False(new MultiShortcut().GetHome(out text, out image, out imageFocus, out picture));
            Assert.Equal(new[] { "Films", "b.png", "bf.png", "hover_films" }, new[] { text, image, imageFocus, picture });

            TestHost.Reset();
            Assert.True(new MultiShortcut().GetHome(out text, out image, out imageFocus, out picture));
            Assert.Equal("No name", text);
        }

        [Fact]
        public void TextsComeInTheHostsLanguageOrInEnglish()
        {
            // The French file holds only id 12. German has no file, so its text is expected in
            // English.
            string french = Path.Combine(HostConfig.GetFolder(HostConfig.Dir.Language), "MultiShortcut", "strings_fr.xml");
            File.WriteAllText(french, "<strings><string id=\"12\">Ajoute un bouton</string></strings>");

            try
            {
                TestHost.Reset();
                TestHost.HostSetting("gui", "language", "French");
                Assert.Equal("Ajoute un bouton", new MultiShortcut().Description());

                TestHost.HostSetting("gui", "language", "German");
                Assert.Equal(English12, new MultiShortcut().Description());
            }
            finally
            {
                File.Delete(french);
            }
        }

        [Fact]
        public void WithoutTheStringsFileTheHardCodedTextsAreUsedAndSetupRefuses()
        {
            string strings = Path.Combine(HostConfig.GetFolder(HostConfig.Dir.Language), "MultiShortcut", "strings_en.xml");
            // With the English file moved away, the hard-coded texts are expected, "-no name-"
            // instead of "No name". ShowPlugin is expected to show one message naming the missing
            // file instead of the dialog.
            File.Move(strings, strings + ".off");

            try
            {
                TestHost.Reset();
                MultiShortcut plugin = new MultiShortcut();
                string text, image, imageFocus, picture;
                plugin.GetHome(out text, out image, out imageFocus, out picture);

                Assert.Equal("Adds button to homepage (dynamic id or static id !)", plugin.Description());
                Assert.Equal("-no name-", text);
                string message = Assert.Single(TestHost.Answer(plugin.ShowPlugin));
                Assert.StartsWith("Missing file ! : ", message);
                Assert.EndsWith("strings_en.xml", message);
            }
            finally
            {
                File.Move(strings + ".off", strings);
            }
        }
    }
}
