using MediaPortal.Profile;

namespace MediaPortal.MultiShortcut
{
    /// <summary>
    /// Writes one entry into a settings file in the host's config folder.
    /// </summary>
    public class XmlConfig
    {
        public void WriteXmlConfig(string fileName, string section, string entry, object value)
        {
            using (Settings xmlwriter = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, fileName + ".xml")))
            {
                xmlwriter.SetValue(section, entry, value);
            }
        }
    }
}
