/*
 * Finds the XML definition of this instrument's model in the instruments data folder and loads its
 * SCPI commands. Files are tried in the order Directory.GetFiles returns them. Unreadable files
 * and files without a parseable InstrumentMode are logged and skipped; files for another model are
 * skipped silently. The first file that passes fills the identity fields and replaces the command
 * table, and the method stops there. Every failure is logged through Trace at release level.
 */
using System;
using System.IO;
using System.Xml;

namespace Shared
{
    public partial class Instrument
    {
        /// <summary>
        /// Reads the definition in the Instruments folder whose ModelNumber equals this
        /// instrument's model (case ignored), takes its identity fields and mode and fills the
        /// command table. It returns false when no definition matches.
        /// </summary>
        public virtual bool LoadScpiCommands()
        {
            string folder = EMPaths.InstrumentsDataFolder("");
            if (!Directory.Exists(folder))
            {
                Trace.Log("Instrument definition folder not found: " + folder, Trace.TraceLevel.RELEASE, true);
                return false;
            }

            foreach (string fileName in Directory.GetFiles(folder, "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the load does not fetch external DTDs or entities that the
                // file refers to.
                doc.XmlResolver = null;
                try
                {
                    doc.Load(fileName);
                }
                catch (Exception e)
                {
                    Trace.Log("Error reading instrument definition " + fileName + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                    continue;
                }

                XmlElement root = doc.DocumentElement;
                // Trimmed and compared ordinally, ignoring case, so " ab12 " in the file matches a
                // model "AB12".
                if (root["ModelNumber"] == null || !string.Equals(root["ModelNumber"].InnerText.Trim(), _modelNumber, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                ScpiCommand.ScpiInstrumentType instrumentType;
                // Parsed once, before the child loop, so every command of the file gets the same
                // instrument type.
                if (root["InstrumentMode"] == null || !Enum.TryParse(root["InstrumentMode"].InnerText.Trim(), out instrumentType))
                {
                    Trace.Log("Missing or unknown InstrumentMode in " + fileName, Trace.TraceLevel.RELEASE, true);
                    continue;
                }

                // Cleared only after a file has matched, so a load that finds nothing leaves the
                // previous table in place.
                _scpiCommandList.Clear();
                foreach (XmlNode node in root.ChildNodes)
                {
                    // ToUpper makes the child names match in any case, unlike the case-sensitive
                    // root["..."] lookups above.
                    switch (node.Name.ToUpper())
                    {
                        case "COMPANYNAME":
                            XmlCompanyName = node.InnerText;
                            break;
                        case "MODELNUMBER":
                            XmlModelNumber = node.InnerText;
                            break;
                        case "SERIALNUMBER":
                            XmlSerialNumber = node.InnerText;
                            break;
                        case "FIRMWAREREVISION":
                            XmlFirmwareRevision = node.InnerText;
                            break;
                        case "BANDWIDTHLIST":
                            XmlBandWidthList = node.InnerText;
                            break;
                        case "INSTRUMENTMODE":
                            // Stores the parsed enum's name, not the raw text of the element.
                            XmlInstrumentMode = instrumentType.ToString();
                            break;
                        case "COMMAND":
                            // FullName is optional and becomes empty, and ResultType may be null.
                            // Name and Syntax are required: a command without one throws a
                            // NullReferenceException out of this method.
                            _scpiCommandList.Add(new ScpiCommand(node["FullName"]?.InnerText ?? "", node["Name"].InnerText,
                                node["Syntax"].InnerText, node["ResultType"]?.InnerText, instrumentType));
                            break;
                    }
                }

                Trace.Log("Instrument " + _modelNumber + " loaded from " + fileName, Trace.TraceLevel.DEBUG, true);
                // Returns at the first matching file; later files are not read.
                return true;
            }

            Trace.Log("No instrument definition for model " + _modelNumber, Trace.TraceLevel.RELEASE, true);
            return false;
        }
    }
}
