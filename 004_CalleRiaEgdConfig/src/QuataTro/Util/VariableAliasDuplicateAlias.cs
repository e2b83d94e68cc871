/*
 * Records one alias name and the variables that use it. The variable names are keyed
 * case-insensitively, so names that differ only in case count once. The constructor seeds the set
 * with the previous holder and the new one. AddParentVariable and RemoveParentVariable then keep
 * the set current, and IsEmpty becomes true once fewer than two variables remain.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Util
{
    public class VariableAliasDuplicateAlias: QuataTro.Automation.IVariableAliasDuplicateAlias
    {
        private string m_AliasName;
        private Dictionary<string, string> m_ParentVariables;

        public VariableAliasDuplicateAlias(string aliasName, string parentVar, string previousVar)
        {
            m_AliasName = aliasName;
            m_ParentVariables = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // A null or empty previousVar is skipped. If parentVar equals previousVar ignoring
            // case, only one entry is kept, so IsEmpty is already true.
            if (!String.IsNullOrEmpty(previousVar) && !m_ParentVariables.ContainsKey(previousVar))
            {
                m_ParentVariables.Add(previousVar, previousVar);     // this will be the first variable to which the alias is assigned
            }

            // parentVar must not be null, because Dictionary.ContainsKey throws
            // ArgumentNullException on a null key.
            if (!m_ParentVariables.ContainsKey(parentVar))
            {
                m_ParentVariables.Add(parentVar, parentVar);
            }
        }

        public string AliasName
        {
            get
	        {
                return m_AliasName;
	        }
        }
        
        public string[] ParentVariables
        {
	        get 
	        { 
                // Returns a fresh array on each call, holding the spelling first added for each
                // name.
                var b = new String[m_ParentVariables.Count];
                m_ParentVariables.Values.CopyTo(b, 0);
                return b;
	        }
        }

        public void AddParentVariable(string parent)
        {
            // Adding a name already present in any case is ignored, so a repeated call never
            // throws.
            if (!m_ParentVariables.ContainsKey(parent))
            {
                m_ParentVariables.Add(parent, parent);
            }
        }

        public void RemoveParentVariable(string parent)
        {
            if (m_ParentVariables.ContainsKey(parent))
            {
                m_ParentVariables.Remove(parent);
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Two or more distinct variables must share the alias for it to count as
                // non-empty.
                return m_ParentVariables.Count < 2;
            }
        }
    }
}
