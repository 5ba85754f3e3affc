// The example: a short program that does the MediaPortal host's part for one plug-in, on the
// host stand-in in stubs/.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MediaPortal.Dialogs;
using MediaPortal.GUI.Library;
using MediaPortal.Player;

namespace Host
{
    /// <summary>
    /// Acts as the host for one plug-in: it loads the plug-in from a file, registers it with the
    /// stub host and prints what the plug-in reports about itself. It then either opens the
    /// plug-in's setup or activates its window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // args[0] is the plug-in file and args[1] is the mode. With fewer than two arguments,
            // or any other mode, the usage is printed and 2 is returned.
            if (args.Length < 2 || (args[1] != "setup" && args[1] != "home"))
            {
                Console.Error.WriteLine("usage: Host.exe PLUGIN.dll setup|home [#name=value ...] [--play FILE SECONDS]");
                return 2;
            }

            // This takes the first type that implements ISetupForm, and First throws if there is
            // none. CreateInstance then needs that type to have a public parameterless
            // constructor.
            Type type = Assembly.LoadFrom(args[0]).GetTypes().First(t => typeof(ISetupForm).IsAssignableFrom(t));
            ISetupForm plugin = (ISetupForm)Activator.CreateInstance(type);
            PluginManager.GUIPlugins.Add(plugin);
            // The cast requires the plug-in to be a GUIWindow. The stub manager files it under its
            // GetID.
            GUIWindowManager.Add((GUIWindow)plugin);
            GUIWindowManager.Add(new VirtualKeyboard());

            Console.WriteLine("plugin: " + plugin.PluginName() + " by " + plugin.Author());
            Console.WriteLine("description: " + plugin.Description());
            Console.WriteLine("window id: " + plugin.GetWindowId());
            string text, image, imageFocus, picture;
            bool shown = plugin.GetHome(out text, out image, out imageFocus, out picture);
            Console.WriteLine("home button: " + (shown ? "shown" : "hidden") + ", caption \"" + text + "\", images \"" + image + "\" \"" + imageFocus + "\", picture \"" + picture + "\"");

            if (args[1] == "setup")
            {
                plugin.ShowPlugin();
                return 0;
            }

            // Each later argument is either --play FILE SECONDS or a property given as name=value.
            // A property is split at the first '=', so "#a=b=c" sets #a to "b=c".
            for (int i = 2; i < args.Length; i++)
            {
                if (args[i] == "--play")
                {
                    // SECONDS is parsed with the invariant culture, so 12.5 reads the same in any
                    // locale. The i += 2 skips the two values just used.
                    g_Player.Play(args[i + 1]);
                    g_Player.SeekAbsolute(double.Parse(args[i + 2], CultureInfo.InvariantCulture));
                    i += 2;
                }
                else
                {
                    int equals = args[i].IndexOf('=');
                    GUIPropertyManager.SetProperty(args[i].Substring(0, equals), args[i].Substring(equals + 1));
                }
            }

            // The stub records the current window as the previous one, then calls this window's
            // OnPageLoad.
            GUIWindowManager.ActivateWindow(plugin.GetWindowId());
            Console.WriteLine("programs started; press Enter to quit");
            Console.ReadLine();

            Console.WriteLine("player: " + (g_Player.Playing ? "playing " + g_Player.CurrentFile + " at " + g_Player.CurrentPosition : "stopped"));
            Console.WriteLine("active window: " + GUIWindowManager.ActiveWindow);
            return 0;
        }
    }
}
