// A plain stand-in for the MediaPortal host: its windows, plug-in interfaces, plug-in lists,
// log and GUI properties.
using System;
using System.Collections;
using System.Collections.Generic;

namespace MediaPortal.GUI.Library
{
    public class GUIWindow
    {
        public enum Window
        {
            WINDOW_VIRTUAL_KEYBOARD = 1002
        }

        public virtual int GetID { get; set; }

        public virtual bool Init()
        {
            return true;
        }

        protected internal virtual void OnPageLoad()
        {
        }
    }

    public interface ISetupForm
    {
        string PluginName();
        string Description();
        string Author();
        void ShowPlugin();
        bool CanEnable();
        int GetWindowId();
        bool DefaultEnabled();
        bool HasSetup();
        bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage);
    }

    public interface IShowPlugin
    {
        bool ShowDefaultHome();
    }

    public static class PluginManager
    {
        public static readonly ArrayList GUIPlugins = new ArrayList();
        public static readonly ArrayList NonGUIPlugins = new ArrayList();
        public static readonly ArrayList WakeablePlugins = new ArrayList();
    }

    public static class Log
    {
        public static void Error(Exception ex)
        {
            Console.Error.WriteLine("error: " + ex);
        }
    }

    public static class GUIWindowManager
    {
        private static readonly Dictionary<int, GUIWindow> _windows = new Dictionary<int, GUIWindow>();
        private static int _previousWindow;

        public static int ActiveWindow { get; private set; }

        public static void Add(GUIWindow window)
        {
            _windows[window.GetID] = window;
        }

        public static GUIWindow GetWindow(int id)
        {
            GUIWindow window;
            return _windows.TryGetValue(id, out window) ? window : null;
        }

        /// <summary>
        /// Calls OnPageLoad directly and at once. The host instead first loads the window's skin
        /// and then sends it an init message.
        /// </summary>
        public static void ActivateWindow(int id)
        {
            _previousWindow = ActiveWindow;
            ActiveWindow = id;

            GUIWindow window = GetWindow(id);
            if (window != null)
            {
                window.OnPageLoad();
            }
        }

        public static void ShowPreviousWindow()
        {
            ActiveWindow = _previousWindow;
        }
    }

    public static class GUIPropertyManager
    {
        private static readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public static void SetProperty(string name, string value)
        {
            _properties[name] = value;
        }

        public static string GetProperty(string name)
        {
            string value;
            return _properties.TryGetValue(name, out value) ? value : null;
        }
    }
}
