/*
 * Drives the setup dialog through TestHost. Answer runs ShowPlugin and passes each opened Config
 * form to a callback, and Edit builds such a callback that changes the settings the grid shows;
 * the cancel test passes it true. Stored then reads back what the plug-in's settings file holds.
 * This shows which outcomes write every setting and which write nothing.
 */
using System;
using System.IO;
using Xunit;
using HostConfig = MediaPortal.Configuration.Config;

namespace MediaPortal.MultiShortcut.Tests
{
    public class SetupTests
    {
        [Fact]
        public void OkWritesEverySettingFromTheGrid()
        {
            TestHost.Reset();
            // Skin Blue with a hover_films.png in its Media folder lets the picture setting pass
            // its check.
            TestHost.HostSetting("skin", "name", "Blue");
            string media = Path.Combine(HostConfig.GetFolder(HostConfig.Dir.Skin), "Blue", "Media");
            Directory.CreateDirectory(media);
            File.WriteAllText(Path.Combine(media, "hover_films.png"), "");
            MultiShortcut plugin = new MultiShortcut();
            string version = null;

            TestHost.Answer(plugin.ShowPlugin, config =>
            {
                version = config.VarVersion.Text;
                TestHost.Edit(settings =>
                {
                    settings.Caption = "Films";
                    settings.Picture = "hover_films";
                    settings.ExeFile = "/bin/sh";
                    settings.HandleMPWindow = true;
                    settings.MenuHidden = true;
                })(config);
            });

            Assert.Equal(typeof(MultiShortcut).Assembly.GetName().Version.ToString(2), version);
            Assert.Equal(plugin.GetWindowId().ToString(), TestHost.Stored("pluginid"));
            Assert.Equal("Films", TestHost.Stored("caption"));
            Assert.Equal("hover_films", TestHost.Stored("picture"));
            Assert.Equal("/bin/sh", TestHost.Stored("exefile"));
            Assert.Equal("0", TestHost.Stored("handlempwindow"));
            Assert.Equal("yes", TestHost.Stored("menuhidden"));
            // RestartPlayer was never edited yet is stored as "no", so OK writes every setting,
            // not only the changed ones.
            Assert.Equal("no", TestHost.Stored("RestartPlayer"));
        }

        [Fact]
        public void CancelWritesNothing()
        {
            TestHost.Reset();
            MultiShortcut plugin = new MultiShortcut();

            TestHost.Answer(plugin.ShowPlugin, TestHost.Edit(settings => settings.Caption = "Films", true));

            // Null means the entry is absent, not empty.
            Assert.Null(TestHost.Stored("caption"));
        }

        [Fact]
        public void EachCheckRefusesItsBadSettingAndTheDialogOpensAgain()
        {
            string skin = HostConfig.GetFolder(HostConfig.Dir.Skin) + "\\Blue\\Media\\hover_none.png";
            // Each case holds an edit that must be refused, the string id of the expected message,
            // and the text appended to it, which is the bad path or nothing. RestartPlayer is
            // refused with 31 both alone and with StopPlayer and RestartMP also set.
            Tuple<Action<ConfigWrapper>, int, string>[] cases =
            {
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.Picture = "films", 16, ""),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.Picture = "hover_none", 17, skin),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.PostDirectory = "/nowhere", 21, "/nowhere"),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.ExeFile = "", 26, ""),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.PreExeFile = "/nowhere/go", 25, "/nowhere/go"),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.PostUseVirtualKeyboard = true, 27, ""),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.RestartPlayer = true, 31, ""),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.RestartPlayer = settings.StopPlayer = settings.RestartMP = true, 31, ""),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => settings.RunAfterPreviousExited = true, 36, ""),
                Tuple.Create<Action<ConfigWrapper>, int, string>(settings => { settings.ExeFile = ""; settings.PostExeFile = "/bin/sh"; settings.PostRunAfterPreviousExited = true; }, 36, ""),
            };

            foreach (Tuple<Action<ConfigWrapper>, int, string> refused in cases)
            {
                TestHost.Reset();
                TestHost.HostSetting("skin", "name", "Blue");
                MultiShortcut plugin = new MultiShortcut();

                var seen = TestHost.Answer(plugin.ShowPlugin, TestHost.Edit(settings =>
                {
                    // ExeFile is set valid first so that each case breaks just its own rule. Cases
                    // that clear ExeFile run after this line and override it.
                    settings.ExeFile = "/bin/sh";
                    refused.Item1(settings);
                }));

                string title = LocalizeStrings.Get(11);
                // Expected: the dialog's title, then the refusal, then the title again as the
                // dialog reopens. No entry is stored, not even the valid exefile.
                Assert.Equal(new[] { title, LocalizeStrings.Get(refused.Item2) + refused.Item3, title }, seen);
                Assert.Null(TestHost.Stored("exefile"));
            }
        }
    }
}
