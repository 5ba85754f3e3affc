// A plain stand-in for the MediaPortal host: its folders, all under the application's base folder.
using System;
using System.IO;

namespace MediaPortal.Configuration
{
    public static class Config
    {
        public enum Dir
        {
            Base,
            Config,
            Language,
            Skin
        }

        public static string GetFolder(Dir dir)
        {
            string baseFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            return dir == Dir.Base ? baseFolder : Path.Combine(baseFolder, dir.ToString());
        }

        public static string GetFile(Dir dir, string name)
        {
            return Path.Combine(GetFolder(dir), name);
        }

        public static string GetSubFolder(Dir dir, string sub)
        {
            return Path.Combine(GetFolder(dir), sub);
        }
    }
}
