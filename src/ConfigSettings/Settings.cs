/*
 * Keeps string settings in a plain XML file: a section is an element below the root, a key an
 * element inside its section. The file is loaded where it exists and written by Save.
 */
using System.IO;
using System.Xml.Linq;

namespace ConfigSettings
{
    public class Settings
    {
        private string FileName;
        private XDocument Doc;

        public Settings(string tFileName)
        {
            FileName = tFileName;
            if (File.Exists(tFileName))
            {
                Doc = XDocument.Load(tFileName);
            }
            else
            {
                Doc = new XDocument(new XElement("Settings"));
            }
        }

        public string ReadString(string tSection, string tKey, string tDefault)
        {
            XElement tSectionElement = Doc.Root.Element(tSection);
            XElement tKeyElement = tSectionElement == null ? null : tSectionElement.Element(tKey);
            return tKeyElement == null ? tDefault : tKeyElement.Value;
        }

        public void WriteString(string tSection, string tKey, string tValue)
        {
            XElement tSectionElement = Doc.Root.Element(tSection);
            if (tSectionElement == null)
            {
                tSectionElement = new XElement(tSection);
                Doc.Root.Add(tSectionElement);
            }
            tSectionElement.SetElementValue(tKey, tValue);
        }

        public void Save()
        {
            Doc.Save(FileName);
        }
    }
}
