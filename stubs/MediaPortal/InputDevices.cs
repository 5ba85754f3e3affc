// A plain stand-in for the MediaPortal host: its remote controls and other input devices.
using System;

namespace MediaPortal.InputDevices
{
    public static class InputDevices
    {
        public static void Stop()
        {
            Console.WriteLine("input devices: stop");
        }

        public static void Init()
        {
            Console.WriteLine("input devices: init");
        }
    }
}
