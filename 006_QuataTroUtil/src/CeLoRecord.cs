using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;



namespace QuataTro.Util
{
    /// <summary>
    /// Holds the target of a link: source screen path, object name, optional container and the
    /// variables to pass. Only the path and object name decide IsPopulated.
    /// </summary>
    [DebuggerDisplay("CeLoRecord Name={LinkedObjectName} NumVars={NumVariables}")]
    public class CeLoRecord
    {
        public CeLoRecord() {}

        /// <summary>
        /// A null source leaves every field unset. The container name is not copied, so copies
        /// always start with an empty LinkContainerName.
        /// </summary>
        public CeLoRecord(CeLoRecord other) {
            if (other == null) {
                return;
            }

            m_LinkedObjectSourceScreenPath = other.LinkedObjectSourceScreenPath;
            m_LinkedObjectName = other.m_LinkedObjectName;

            if (other.m_VariablePairs != null) {
                // Copies the collection so later SetVariable calls on either record do not change
                // the other.
                m_VariablePairs = new NameValueCollection(other.m_VariablePairs);
            }
        }

        public bool IsPopulated
        {
            get {
                // Reads the backing fields, so null and empty both count as unset.
                if (String.IsNullOrEmpty(m_LinkedObjectSourceScreenPath)) {
                    return false;
                }
                if (String.IsNullOrEmpty(m_LinkedObjectName)) {
                    return false;
                }

                return true;
            }
        }

        private string m_LinkedObjectSourceScreenPath;
        /// <summary>
        /// Path to the .scr file under which the target object resides.
        /// This is similar to how you would link to another screen (.scr) within Workshop.
        /// </summary>
        public string LinkedObjectSourceScreenPath
        {
            get {
                // Getters return empty instead of null so callers can concatenate or compare
                // without null checks.
                if (m_LinkedObjectSourceScreenPath == null) {
                    return string.Empty;
                }
                return m_LinkedObjectSourceScreenPath;
            }
            set { m_LinkedObjectSourceScreenPath = value; }
        }

        private string m_LinkedObjectName;
        /// <summary>
        /// File name (or compressed screen name) and then HTML Viewer object name associated with Linked Object.
        /// For a container, it retrieves the container name.
        /// For a direct output, it retrieves the Direct Output name.
        /// For a plugin or report, it would be the HTML viewer object name.
        /// Example:
        ///     "MyReport;_ctlreport1" where "MyReport" is the screen (file) name of the screen being linked to
        ///     'MyReport' is the screen's name that is the target of this link.
        ///     '_ctlreport1' is the HTML Viewer object's name within the screen/report. All Plugins and Reports are accessed via HTML Viewer.
        /// For static screens (where you have HTML redirect page, such as on a website) this
        ///     property should only have the .scr name and not the ';_ctlobjname'.
        /// </summary>
        public string LinkedObjectName
        {
            get {
                if (m_LinkedObjectName == null) {
                    return string.Empty;
                }
                return m_LinkedObjectName;
            }
            set { m_LinkedObjectName = value; }
        }

        private string m_LinkContainerName;
        /// <summary>
        /// The container name on which the targeted screen resides.
        /// If no targeted container is applicable/relevant, this property
        /// should return empty string.
        /// </summary>
        public string LinkContainerName
        {
            get {
                if (m_LinkContainerName == null) {
                    return string.Empty;
                }
                return m_LinkContainerName;
            }
            set { m_LinkContainerName = value; }
        }

        /// <summary>
        /// When 0, there are no Variables, meaning no need to return an xml variable section.
        /// </summary>
        public int NumVariables
        {
            get {
                if (m_VariablePairs == null) {
                    return 0;
                }
                return m_VariablePairs.Count;
            }
        }

        private NameValueCollection m_VariablePairs;
        /// <summary>
        /// These are variables to be passed to the Page when building the new URL.
        /// The Key is the Name of the Wsv_<variable name>
        /// The Value is the value of the variable.
        /// </summary>
        public NameValueCollection VariablePairs
        {
            // Creates the collection on first read, so merely reading this makes later
            // NumVariables and pair lists see an empty, non-null collection.
            get {
                if (m_VariablePairs == null) {
                    m_VariablePairs = new NameValueCollection();
                }
                return m_VariablePairs;
            }
        }

        public void SetVariable(string name, string value)
        {
            // A null name is ignored silently; a null value is stored as empty.
            if (name == null) {
                return;
            }
            if (value == null) {
                value = string.Empty;
            }
            // Set replaces any existing values under the name, unlike SetVariables, which appends.
            VariablePairs.Set(name, value);
        }

        public void SetVariables(NameValueCollection col)
        {
            if (col==null || col.Count==0) {
                return;
            }
            // Add appends, so a name already present ends up holding several comma-joined values
            // instead of being replaced.
            VariablePairs.Add(col);
        }

        /// <summary>
        /// Generates a string of variable name and value pairs.
        /// </summary>
        /// <returns>List of strings. Even indexes are name, odd indexes are value.</returns>
        public IList<string> GetVariableNameValuePairsAsStringList()
        {
            // With no variables this returns an empty array, which is read-only, unlike the List
            // returned otherwise.
            if(m_VariablePairs == null){
                return new string[0];
            }

            var strList = new List<string>(m_VariablePairs.Count*2);
            for (var pairIndex = 0; pairIndex < m_VariablePairs.Count; pairIndex++) {
                var key = m_VariablePairs.GetKey(pairIndex);
                // Get by index returns all values for the key joined with commas, so each key
                // still yields exactly one name/value pair. For example, three variables give a
                // list of six strings.
                var value = m_VariablePairs.Get(pairIndex);
                strList.Add(key);
                strList.Add(value);
            }

            return strList;
        }
    }
   
}
