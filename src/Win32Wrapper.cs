using System.Runtime.InteropServices;

namespace MediaPortal.MultiShortcut
{
    /// <summary>
    /// Finds the host's window and minimises or restores it, through user32.
    /// </summary>
    public class Win32Wrapper
    {
        [DllImport("user32.dll")]
        public static extern int FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(int hWnd, int nCmdShow);
    }

    /// <summary>
    /// ShowWindow's commands.
    /// </summary>
    public enum WindowStyle
    {
        WS_MINIMISE = 6,
        WS_RESTORE = 9
    }
}
