// A plain stand-in for the MediaPortal host: its player, which plays nothing and prints each call.
using System;

namespace MediaPortal.Player
{
    public static class g_Player
    {
        public static bool Playing { get; private set; }

        public static string CurrentFile { get; private set; }

        /// <summary>
        /// Stays where it was last set, unlike the host's position, which moves on while a file
        /// plays.
        /// </summary>
        public static double CurrentPosition { get; private set; }

        public static bool IsTV { get; set; }

        public static bool IsExternalPlayer { get; set; }

        public static bool Play(string file)
        {
            Console.WriteLine("player: play " + file);
            Playing = true;
            CurrentFile = file;
            CurrentPosition = 0;
            return true;
        }

        public static void SeekAbsolute(double seconds)
        {
            Console.WriteLine("player: seek " + seconds);
            CurrentPosition = seconds;
        }

        public static void Stop()
        {
            Console.WriteLine("player: stop");
            Playing = false;
            CurrentFile = null;
            CurrentPosition = 0;
        }
    }
}
