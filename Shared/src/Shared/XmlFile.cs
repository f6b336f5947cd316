/*
 * Parses an XML string and writes it to a file with indented formatting.
 */
namespace Shared
{
    using System.Xml;
    using System.Windows.Forms;

    public class XmlFile
    {
        public static void CreateXMLFile(string xml, string filePath)
        {
            XmlDocument doc = new XmlDocument();
            // Parsing comes first, so malformed XML throws XmlException before the target file is
            // created or touched.
            doc.LoadXml(xml);
            using (XmlTextWriter writer = new XmlTextWriter(filePath, null))
            {
                writer.Formatting = Formatting.Indented;

                // write it out
                doc.Save(writer);
            }
        }
    }
}
