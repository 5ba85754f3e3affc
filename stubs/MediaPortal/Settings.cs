// A plain stand-in for the MediaPortal host: its settings file,
// <profile><section name="..."><entry name="...">value</entry></section></profile>.
using System;
using System.IO;
using System.Xml;

namespace MediaPortal.Profile
{
    public class Settings : IDisposable
    {
        private readonly string _fileName;
        private readonly XmlDocument _document = new XmlDocument();
        private bool _changed;

        public Settings(string fileName)
        {
            _fileName = fileName;

            if (File.Exists(fileName))
            {
                _document.Load(fileName);
            }
            else
            {
                _document.AppendChild(_document.CreateElement("profile"));
            }
        }

        public string GetValueAsString(string section, string entry, string defaultValue)
        {
            XmlElement element = Find(section, entry, false);
            return element == null ? defaultValue : element.InnerText;
        }

        public int GetValueAsInt(string section, string entry, int defaultValue)
        {
            int value;
            return int.TryParse(GetValueAsString(section, entry, null), out value) ? value : defaultValue;
        }

        public bool GetValueAsBool(string section, string entry, bool defaultValue)
        {
            string value = GetValueAsString(section, entry, null);
            return value == null ? defaultValue : value == "yes";
        }

        public void SetValue(string section, string entry, object value)
        {
            XmlElement element = Find(section, entry, true);
            element.InnerText = value.ToString();
            element.IsEmpty = element.InnerText.Length == 0;
            _changed = true;
        }

        public void SetValueAsBool(string section, string entry, bool value)
        {
            SetValue(section, entry, value ? "yes" : "no");
        }

        public void Dispose()
        {
            if (_changed)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
                _document.Save(_fileName);
            }
        }

        private XmlElement Find(string section, string entry, bool create)
        {
            return Child(Child(_document.DocumentElement, "section", section, create), "entry", entry, create);
        }

        private XmlElement Child(XmlElement parent, string tag, string name, bool create)
        {
            if (parent == null)
            {
                return null;
            }

            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == tag && element.GetAttribute("name") == name)
                {
                    return element;
                }
            }

            if (!create)
            {
                return null;
            }

            XmlElement child = _document.CreateElement(tag);
            child.SetAttribute("name", name);
            parent.AppendChild(child);
            return child;
        }
    }
}
