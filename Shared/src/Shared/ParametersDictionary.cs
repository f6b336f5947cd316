/*
 * Holds named Parameter objects under a dictionary name that appears in error messages, returns
 * null rather than throwing on a failed lookup, and merges another dictionary into this one.
 */
namespace Shared
{
    using System;
    using System.Collections.Generic;

    public class ParametersDictionary : Dictionary<string, Parameter>
    {
        private readonly string _name;

        public ParametersDictionary(string name)
        {
            _name = name;
        }

        public Parameter GetParameter(string parameterName, bool logError = true)
        {
            try
            {
                // A missing key makes the indexer throw; the catch turns any exception into a null
                // result.
                return this[parameterName];
            }
            catch (Exception ex)
            {
                if (logError)
                    Trace.Log(@"Error, " + parameterName + @" not found in " + _name + @". " + ex.Message, Trace.TraceLevel.DEBUG, true);

                return null;
            }
        }

        public void Merge(ParametersDictionary dictionary)
        {
            if (dictionary != null)
            {
                foreach (KeyValuePair<string, Parameter> keyValue in dictionary)
                {
                    // Logging is off because a miss here only means the key is new.
                    Parameter p = GetParameter(keyValue.Key, false);
                    if (p != null)
                    {
                        // The existing Parameter is updated in place, so holders of that object
                        // see the new values; only these two members are copied.
                        p.ParamValue        = keyValue.Value.ParamValue;
                        p.LinkParameter     = keyValue.Value.LinkParameter;
                    }
                    else
                        Add(keyValue.Key, keyValue.Value);
                }
            }
        }
    }
}
