using System;

namespace QuataTro.Automation
{
	public interface IVariableList : ISymbolList
	{

		#region IVariableList properties

		// Read only property.  Returns a variable by
		// name or null if the variable does not exist..
		new IVariable this[string name] { get;  }

		// Copies this table's variables to an IVariable Array
		void CopyTo( IVariable[] array, int index);

        // Copies this table's variables to an IVariable Array
        void CopyTo(IVariable[] array);

		// returns and array of all variables in this list that match the var names
		// and in the order of the names array that is passed in
		IVariable[] GetSubset(string[] names);
		
		#endregion IVariableList properties

	}
}
