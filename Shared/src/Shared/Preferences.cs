/*
 * Keeps named preference values as text in a ParametersDictionary and saves them to one XML file.
 * Load merges Preference elements from the file into the dictionary, Save writes every entry back,
 * and the typed Get and Set overloads convert bools to "1" or "0", ints to decimal text and string
 * lists to comma-joined text. A Get returns false and leaves the caller's value alone when the
 * name is missing or, for int, the text does not parse; a Set adds the name when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Shared
{
    // ==================================================================
    public class Preferences
    {
        readonly string _fileName = null;
        /// <summary>
        /// Holds every value as a String-type Parameter; the Get overloads and Save cast ParamValue
        /// to string.
        /// </summary>
        readonly ParametersDictionary _preferencesDictionary;

        // ==================================================================
        public Preferences(string fileName)
        {
            _fileName = fileName;

            // The same file name goes to the dictionary as well as being kept for Load and Save.
            _preferencesDictionary = new ParametersDictionary(_fileName);
        } // Preferences

        // ==========================================================
        public void Load()
        {
            var xmlDocument = new XmlDocument();
            // With no resolver, the parser fetches no external DTDs or entities the file refers
            // to.
            xmlDocument.XmlResolver = null;

            // A missing or malformed file ends Load silently through the outer catch. Load never
            // clears the dictionary, so entries already present stay unless the file overrides
            // them.
            try
            {
                xmlDocument.Load(_fileName);

                // The root element's name is not checked; only its direct children are read.
                foreach (XmlNode childNode in xmlDocument.DocumentElement.ChildNodes)
                {
                    try
                    {
                        // Names are compared upper-cased, so Preference, PREFERENCE and preference
                        // are all accepted.
                        var elementName = childNode.Name.ToUpper();

                        switch (elementName)
                        {
                            case "#COMMENT":
                                break;

                            case "PREFERENCE":
                                {
                                    var preferenceName = string.Empty;
                                    var preferenceValue = string.Empty;

                                    // A repeated Name or Value child wins with its last
                                    // occurrence; a missing one leaves the empty string.
                                    foreach (XmlNode preferenceNode in childNode.ChildNodes)
                                    {
                                        var preferenceNodeName = preferenceNode.Name.ToUpper();

                                        switch (preferenceNodeName)
                                        {
                                            case "NAME":
                                                preferenceName = preferenceNode.InnerText;
                                                break;

                                            case "VALUE":
                                                preferenceValue = preferenceNode.InnerText;
                                                break;

                                            case "#COMMENT":
                                                break;

                                            default:
                                                break;
                                        }
                                    }

                                    // An existing entry is updated in place, so a name repeated in
                                    // the file keeps its last value.
                                    var parameter = _preferencesDictionary.GetParameter(preferenceName);
                                    if (parameter != null)
                                    {
                                        parameter.ParamValue = preferenceValue;
                                    }
                                    else
                                    {
                                        parameter = new Parameter(preferenceName, Parameter.ParamTypeDef.String, preferenceValue);
                                        _preferencesDictionary.Add(preferenceName, parameter);
                                    }
                                }
                                
                                break;

                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one element is logged and reading moves on to the next
                        // element.
                        Trace.Log($"Error reading preferences file. {ex}");
                    }
                }
            }
            catch
            {
            }
        } // Load

        // ==========================================================
        public void Save()
        {
            // Writes a root named xml holding one Preference element per entry, with the element
            // names Load looks for; unlike Load, errors here reach the caller.
            var xmlDocument = new XmlDocument();

            var xmlDocRoot = xmlDocument.CreateElement("xml");

            xmlDocument.AppendChild(xmlDocRoot);

            foreach (var preference in _preferencesDictionary)
            {
                var parameter = preference.Value;

                var parameterNode = xmlDocument.CreateElement("Preference");

                var nameNode = xmlDocument.CreateElement("Name");
                nameNode.InnerText = parameter.ParamName;
                parameterNode.AppendChild(nameNode);

                var valueNode = xmlDocument.CreateElement("Value");
                // The cast relies on text values, which is what Load and every Set store.
                valueNode.InnerText = (string)parameter.ParamValue;
                parameterNode.AppendChild(valueNode);

                xmlDocRoot.AppendChild(parameterNode);
            }

            xmlDocument.Save(_fileName);
        } // Save

        // ==========================================================
        public bool Get(string name, ref bool value)
        {
            var status = false;

            try
            {
                var parameter = _preferencesDictionary.GetParameter(name);
                if (parameter != null)
                {
                    // Only the exact text "1" reads as true; "0", "true" or any other text gives
                    // false with a true status.
                    value = (string)parameter.ParamValue == "1";
                    status = true;
                }
            }
            catch
            {
                
            }

            return status;
        } // Get

        // ==========================================================
        public bool Get(string name, ref int value)
        {
            var status = false;

            try
            {
                var parameter = _preferencesDictionary.GetParameter(name);
                if (parameter != null)
                {
                    // int.Parse throws on non-numeric or out-of-range text before value is
                    // assigned, so the caller keeps its value and gets false.
                    value = int.Parse((string)parameter.ParamValue);
                    status = true;
                }
            }
            catch
            {

            }

            return status;
        } // Get

        // ==========================================================
        public bool Get(string name, ref List<string> value)
        {
            var status = false;

            try
            {
                var parameter = _preferencesDictionary.GetParameter(name);
                if (parameter != null)
                {
                    var paramString = (string)parameter.ParamValue;
                    // Splitting keeps empty pieces: stored empty text gives a list holding one
                    // empty string, and an item that held a comma comes back as two items.
                    var items = paramString.Split(',');
                    // The caller's list is cleared and refilled rather than replaced, so it must
                    // not be null.
                    value.Clear();
                    
                    foreach (var item in items)
                    {
                        value.Add(item);
                    }
                    
                    status = true;
                }
            }
            catch
            {
            }

            return status;
        } // Get

        // ==========================================================
        public bool Set(string name, bool value)
        {
            var status = false;

            try
            {
                // Matches Get(bool), which reads back only "1" as true.
                var valueString = value ? "1" : "0";

                var parameter = _preferencesDictionary.GetParameter(name);
                if (parameter != null)
                {
                    parameter.ParamValue = valueString;
                }
                else
                {
                    parameter = new Parameter(name, Parameter.ParamTypeDef.String, valueString);
                    _preferencesDictionary.Add(name, parameter);
                }

                status = true;
            }
            catch
            {
               
            }

            return status;
        } // Set

        // ==========================================================
        public bool Set(string name, int value)
        {
            var status = false;

            try
            {
                // ToString here and int.Parse in Get(int) both use the current culture.
                var valueString = value.ToString();

                var parameter = _preferencesDictionary.GetParameter(name);
                if (parameter != null)
                {
                    parameter.ParamValue = valueString;
                }
                else
                {
                    parameter = new Parameter(name, Parameter.ParamTypeDef.String, valueString);
                    _preferencesDictionary.Add(name, parameter);
                }

                status = true;
            }
            catch
            {

            }

            return status;
        } // Set

        // ==========================================================
        public bool Set(string name, List<string> value)
        {
            var status = false;

            try
            {
                var valueString = string.Empty;

                // Example: ["a", "b"] builds "a,b," and the trim below leaves "a,b".
                foreach (var item in value)
                {
                    valueString += item;
                    valueString += ",";
                }
                
                // TrimEnd removes every trailing comma, so trailing empty items are dropped: ["a",
                // ""] is stored as "a" and reads back as one item.
                valueString = valueString.TrimEnd(',');
                
                var parameter = _preferencesDictionary.GetParameter(name);
                if (parameter != null)
                {
                    parameter.ParamValue = valueString;
                }
                else
                {
                    parameter = new Parameter(name, Parameter.ParamTypeDef.String, valueString);
                    _preferencesDictionary.Add(name, parameter);
                }

                status = true;
            }
            catch
            {

            }

            return status;
        } // Set

    } // Preferences
}
