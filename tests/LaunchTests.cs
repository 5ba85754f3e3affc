/*
 * Runs the plug-in's launch against the stub host, with small scripts in place of real programs.
 * Each test stores settings with TestHost.Reset and calls TestHost.Launch. It then checks the
 * lines the scripts logged, in the form name, bracketed arguments, folder, along with the state
 * left in the stub window manager, property table and player. These stubs are static, so anything
 * a test changes, such as the player flags, must be put back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MediaPortal.Dialogs;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using Xunit;

namespace MediaPortal.MultiShortcut.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void ProgramsStartInOrderInTheirFoldersThenThePreviousWindowReturns()
        {
            string folder = TestHost.Temp();
            string[] folders = { Path.Combine(folder, "a"), Path.Combine(folder, "b"), Path.Combine(folder, "c") };
            Array.ForEach(folders, f => Directory.CreateDirectory(f));
            TestHost.Reset(
                "PreExefile", TestHost.Script(Path.Combine(folder, "pre"), "0.6"), "PreDirectory", folders[0], "PreArguments", "-p",
                "exefile", TestHost.Script(Path.Combine(folder, "main"), "0.3"), "directory", folders[1], "arguments", "-m x", "RunAfterPreviousExited", "yes",
                "PostExefile", TestHost.Script(Path.Combine(folder, "post")), "PostDirectory", folders[2], "PostArguments", "-q", "PostRunAfterPreviousExited", "yes");
            // Window 35 stands for whatever was on screen, and it is expected to be active again
            // once Launch returns. The three programs are expected to log in pre, main, post
            // order, each with its own arguments and folder.
            GUIWindowManager.ActivateWindow(35);

            TestHost.Launch(new MultiShortcut());

            Assert.Equal(35, GUIWindowManager.ActiveWindow);
            Assert.Equal(new[] { "pre [-p] " + folders[0], "main [-m x] " + folders[1], "post [-q] " + folders[2] }, TestHost.Log(3));
        }

        [Fact]
        public void ArgumentsTakePropertiesAndKeyboardText()
        {
            string folder = TestHost.Temp();
            // Traced: PreArguments "-s " plus the typed line gives "-s typed". With
            // ReplaceArguments, #title becomes "My Film" and #unset, which has no value, drops
            // out, giving "My Film -x".
            TestHost.Reset(
                "PreExefile", TestHost.Script(Path.Combine(folder, "pre")), "PreDirectory", folder, "PreArguments", "-s ", "PreUseVirtualKeyboard", "yes",
                "exefile", TestHost.Script(Path.Combine(folder, "main"), "0.3"), "arguments", "#title #unset -x", "RunAfterPreviousExited", "yes",
                "ReplaceArguments", "yes", "ClearProperties", "yes", "UseVirtualKeyboard", "yes");
            GUIPropertyManager.SetProperty("#title", "My Film");
            GUIWindowManager.Add(new VirtualKeyboard());
            TextReader input = Console.In;
            // Only one line is queued, so the second keyboard read hits the end of input, which
            // the stub treats as a cancel. The main program's arguments therefore get no typed
            // text.
            Console.SetIn(new StringReader("typed\n"));

            try
            {
                TestHost.Launch(new MultiShortcut());
            }
            finally
            {
                Console.SetIn(input);
            }

            Assert.Equal(new[] { "pre [-s typed] " + folder, "main [My Film -x] " + folder }, TestHost.Log(2));
            // ClearProperties is expected to leave #title set to a single space rather than
            // removed.
            Assert.Equal(" ", GUIPropertyManager.GetProperty("#title"));
        }

        [Fact]
        public void PlaybackStopsAndResumesAfterTheLastProgramButNotForTvOrAnExternalPlayer()
        {
            string folder = TestHost.Temp();
            string main = TestHost.Script(Path.Combine(folder, "main"), "0.5");
            // Each pair is IsTV, IsExternalPlayer: a plain film, then TV, then an external player.
            // Only the plain film is expected to resume.
            bool[][] cases = { new[] { false, false }, new[] { true, false }, new[] { false, true } };
            TestHost.Reset("exefile", main, "StopPlayer", "yes", "RestartPlayer", "yes");
            // One window serves every launch, as in the host, so a later launch must not resume the earlier film.
            MultiShortcut plugin = new MultiShortcut();

            try
            {
                for (int i = 0; i < cases.Length; i++)
                {
                    g_Player.IsTV = cases[i][0];
                    g_Player.IsExternalPlayer = cases[i][1];
                    g_Player.Play("film.mkv");
                    g_Player.SeekAbsolute(42.5);

                    TestHost.Launch(plugin);
                    // The player must already be stopped when Launch returns. Reset ran only
                    // before the loop, so the expected log count grows by one per launch.
                    Assert.False(g_Player.Playing);
                    TestHost.Log(i + 1);

                    if (i == 0)
                    {
                        // Resuming is awaited because it comes after the program exits, and it
                        // must restore the same file at 42.5 seconds.
                        Assert.True(TestHost.Eventually(() => g_Player.Playing));
                        Assert.Equal("film.mkv", g_Player.CurrentFile);
                        Assert.Equal(42.5, g_Player.CurrentPosition);
                    }
                    else
                    {
                        Thread.Sleep(1000);
                        Assert.False(g_Player.Playing);
                    }
                }
            }
            finally
            {
                g_Player.IsTV = g_Player.IsExternalPlayer = false;
            }
        }

        [Fact]
        public void RunningWindowsMediaPlayersAreClosedFirst()
        {
            string folder = TestHost.Temp();
            string wmplayer = Path.Combine(folder, "wmplayer");
            // A copy of /bin/sleep named wmplayer gives a process with that name, so this test
            // needs a Unix-like system. Told to sleep 30 seconds, it has exited right after Launch
            // only if it was ended.
            File.Copy("/bin/sleep", wmplayer);
            Process.Start("chmod", "+x " + wmplayer).WaitForExit();
            Process running = Process.Start(wmplayer, "30");
            TestHost.Reset("exefile", TestHost.Script(Path.Combine(folder, "wmplayer-start")));

            TestHost.Launch(new MultiShortcut());

            Assert.True(running.HasExited);
            Assert.StartsWith("wmplayer-start []", Assert.Single(TestHost.Log(1)));
        }

        [Fact]
        public void RestartScriptRunsAfterTheLastProgramExits()
        {
            string folder = TestHost.Temp();
            // The plug-in joins the base folder and the name as they are: the host's base folder ends
            // with a separator, while the tests' application domain's does not.
            string restart = TestHost.Script(AppDomain.CurrentDomain.BaseDirectory + "restart.vbs");
            // With RestartMP set, restart.vbs is expected to run after main, with no arguments, in
            // the base folder.
            TestHost.Reset("exefile", TestHost.Script(Path.Combine(folder, "main"), "0.3"), "directory", folder, "RestartMP", "yes");

            try
            {
                TestHost.Launch(new MultiShortcut());

                Assert.Equal(new[] { "main [] " + folder, Path.GetFileName(restart) + " [] " + AppDomain.CurrentDomain.BaseDirectory }, TestHost.Log(2));
            }
            finally
            {
                File.Delete(restart);
            }
        }
    }
}
