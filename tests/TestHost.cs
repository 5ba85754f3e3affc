using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using MediaPortal.Profile;
using HostConfig = MediaPortal.Configuration.Config;

namespace MediaPortal.MultiShortcut.Tests
{
    /// <summary>
    /// Sets up the host stand-in's settings files, answers dialogs and writes programs, as the tests need.
    /// </summary>
    internal static class TestHost
    {
        public static string Settings
        {
            get { return HostConfig.GetFile(HostConfig.Dir.Config, "MultiShortcut.xml"); }
        }

        public static string LogFile { get; private set; }

        // Removes every settings file, then stores the given entry and value pairs in MultiShortcut.xml.
        public static void Reset(params string[] entries)
        {
            if (Directory.Exists(HostConfig.GetFolder(HostConfig.Dir.Config)))
            {
                Directory.Delete(HostConfig.GetFolder(HostConfig.Dir.Config), true);
            }

            Store(Settings, "MultiShortcut", entries);
        }

        public static void HostSetting(string section, string entry, string value)
        {
            Store(HostConfig.GetFile(HostConfig.Dir.Config, "MediaPortal.xml"), section, entry, value);
        }

        public static string Stored(string entry)
        {
            return new Settings(Settings).GetValueAsString("MultiShortcut", entry, null);
        }

        // Runs show while a timer answers each form that it opens: a message box is closed and its text
        // kept, a setup dialog gets the next step and then Cancel. Returns the dialogs' titles and the
        // messages in the order that they came.
        public static List<string> Answer(Action show, params Action<Config>[] steps)
        {
            List<string> seen = new List<string>();
            Form answered = null;
            int next = 0;

            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                    if (top == null || top == answered)
                    {
                        return;
                    }

                    answered = top;
                    FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(text != null ? (string)text.GetValue(top) : top.Text);

                    if (top is Config && next < steps.Length)
                    {
                        steps[next++]((Config)top);
                    }
                    else
                    {
                        top.Close();
                    }
                };
                timer.Start();
                show();
            }

            return seen;
        }

        // Edits the settings through the dialog's grid, then presses OK or Cancel.
        public static Action<Config> Edit(Action<ConfigWrapper> edit, bool cancel = false)
        {
            return config =>
            {
                edit((ConfigWrapper)config.Controls.OfType<PropertyGrid>().Single().SelectedObject);
                (cancel ? config.button2 : config.button1).PerformClick();
            };
        }

        // A new folder for one test's programs and their log.
        public static string Temp()
        {
            string folder = Path.Combine(Path.GetTempPath(), "multishortcut-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            LogFile = Path.Combine(folder, "log.txt");
            return folder;
        }

        // An executable shell script that sleeps, then logs its name, arguments and current folder.
        public static string Script(string file, string sleep = "0")
        {
            File.WriteAllText(file, "#!/bin/sh\nsleep " + sleep + "\necho \"$(basename \"$0\") [$*] $(pwd)\" >> '" + LogFile + "'\n");
            Process.Start("chmod", "+x " + file).WaitForExit();
            return file;
        }

        public static string[] Log(int lines)
        {
            Eventually(() => File.Exists(LogFile) && File.ReadAllLines(LogFile).Length >= lines);
            return File.ReadAllLines(LogFile);
        }

        // Activates the plug-in's window as the host does.
        public static void Launch(MultiShortcut plugin)
        {
            GUIWindowManager.Add(plugin);
            GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        }

        public static bool Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }

            return condition();
        }

        private static void Store(string file, string section, params string[] entries)
        {
            using (Settings settings = new Settings(file))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    settings.SetValue(section, entries[i], entries[i + 1]);
                }
            }
        }
    }
}
