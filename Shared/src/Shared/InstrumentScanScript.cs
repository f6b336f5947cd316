using System.Xml;

namespace Shared
{
    internal partial class InstrumentScan
    {
        /// <summary>
        /// Reads Scans/&lt;scan type name&gt;.xml: each Parameter (Name, Type, Value) becomes a
        /// parameter of this scan and each Command (Type, Exe, ResultType) a script step, in file
        /// order. A missing or unreadable file throws, so the scan is not set up.
        /// </summary>
        private void LoadScript()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(EMPaths.ScansDataFolder(_scanTypeName + ".xml"));

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                switch (node.Name.ToUpper())
                {
                    case "PARAMETER":
                        Parameter parameter = Parameter.CreateParameter(node["Name"].InnerText, node["Type"].InnerText, node["Value"]?.InnerText ?? "");
                        if (parameter != null)
                        {
                            _parameters[parameter.ParamName] = parameter;
                        }
                        else
                        {
                            Trace.Log("Unknown type of script parameter " + node["Name"].InnerText + " in scan " + _scanTypeName, Trace.TraceLevel.RELEASE, true);
                        }
                        break;
                    case "COMMAND":
                        _script.Add(ScriptScanCommand.CreateScanCommand(node["Type"].InnerText, node["Exe"].InnerText, node["ResultType"]?.InnerText ?? "None"));
                        break;
                }
            }
        }
    }
}
