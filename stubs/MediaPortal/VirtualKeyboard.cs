// A plain stand-in for the MediaPortal host: its on-screen keyboard, answered on standard input.
using System;
using MediaPortal.GUI.Library;

namespace MediaPortal.Dialogs
{
    public class VirtualKeyboard : GUIWindow
    {
        public VirtualKeyboard()
        {
            GetID = (int)Window.WINDOW_VIRTUAL_KEYBOARD;
        }

        public string Text { get; set; } = string.Empty;

        public bool Password { get; set; }

        public bool IsConfirmed { get; private set; }

        public void Reset()
        {
            Text = string.Empty;
            IsConfirmed = false;
        }

        // A line read is confirmed text; the end of input cancels.
        public void DoModal(int parentId)
        {
            Console.Write(Password ? "keyboard (password): " : "keyboard: ");
            string line = Console.ReadLine();
            IsConfirmed = line != null;
            Text = line ?? string.Empty;
        }
    }
}
