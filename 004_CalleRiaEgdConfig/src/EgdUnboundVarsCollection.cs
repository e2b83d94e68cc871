namespace CalleRia.EgdConfig
{
	using System.Windows.Forms;
	using System.Collections;


	/// <summary>
	/// Class extends the idea of a collection of EgdVars, to keep track of the fact that these
	/// Vars must be associated with a configuration document in some way.  Thus validate must exist and
	/// will be called by the document files validate method.
	/// </summary>
	public class EgdUnboundVarsCollection : IEgdUnboundVarsCollection, IVarOwner, IEnumerable
	{
		/// <summary>
		/// Create the object required for an unbound variable collection.
		/// </summary>
		/// <param name="owner">The required host document that owns the variables.</param>
		public EgdUnboundVarsCollection(EgdRequiredProducer owner)
		{
			m_Producer = owner;
		}
		/// <summary>
		/// Object interface for enumeration over thie collection.
		/// </summary>
		/// <returns>The System.Collections.IEnumerator for this collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return m_Vars.GetEnumerator();
		}
		/// <summary>
		/// The number of unbound variables in this collection.
		/// </summary>
		public int Count
		{
			get
			{
				return m_Vars.Count;
			}
		}
		/// <summary>
		/// The unbound variables held by this collection.
		/// </summary>
		protected System.Collections.Generic.List<EgdConsumedVar> m_Vars = new System.Collections.Generic.List<EgdConsumedVar>();
		/// <summary>
		/// The required producer that owns this document.
		/// </summary>
		protected EgdRequiredProducer m_Producer;
		/// <summary>
		/// Read-only access to the IEgdRequiredProducer interface associated with this
		/// collection of consumed variables.  If it is null, the collection is that for an
		/// IEgdRequiredProducer object itself.
		/// </summary>
		public IEgdRequiredProducer Producer
		{
			get
			{
				return m_Producer;
			}
		}
		/// <summary>
		/// Read-only producer identifier.  This is OBRI specific, meaning that the producer's
		/// identifier can be found from the producer's exchange ID on the OBRI being configured.
		/// </summary>
		public uint ProducerId
		{
			get
			{
				if(m_Producer == null)
					return 0;
				return m_Producer.ProducerId;
			}
		}
		
		/// <summary>
		/// The fixed exchange ID for consumed variables without a producer, which are used to create other variables.
		/// </summary>
		public uint ExchangeId
		{
			get
			{
				return 0;
			}
		}
  
		/// <summary>
		/// Adds a consumed Variable that exists w/o an exchange.  This acts like a variance,
		/// in that it says that if the actual produced variable is found in an EGD packet, with a matching name and type,
		/// then this variable should be constructed as a copy of it...otherwise it can be ignored.
		/// </summary>
		/// <param name="var">Reference to the variable to add..</param>
		internal void AddVar(EgdConsumedVar var)
		{
			var.Owner = this;
			if(m_Producer != null)
				m_Producer.OnAddVar(var);
			m_Vars.Add(var);
		}
		/// <summary>
		/// Creates a consumed Variable that exists w/o an exchange.  This acts like a variance,
		/// in that it says that if the actual produced variable is found in an EGD packet, with a matching name and type,
		/// then this variable should be constructed as a copy of it...otherwise it can be ignored.
		/// </summary>
		/// <param name="varName">Variable's exact name, as found on the producer.</param>
		/// <returns>The new IEgdConsumedVar that is owned by the unbound variable list.</returns>
		public IEgdConsumedVar AddVar(string varName)
		{
			EgdConsumedVar cvar = new EgdConsumedVar(varName, this);
			AddVar(cvar);
			return cvar;
		}
		/// <summary>
		/// Adds a copy of the IEgdConsumedVar argument.  This acts like a variance,
		/// but in an inverted sense.  A consumed var is added to this list.
		/// Note:  Does NOT remove the owner from the argument var.
		/// </summary>
		/// <param name="var">Variable that is of the same type to copy to this exchange.</param>
		public IEgdConsumedVar AddVarCopy(IEgdConsumedVar var)
		{
			// copy semantics...
			EgdConsumedVar cv = (EgdConsumedVar)AddVar(var.Name);
			cv.Copy(var);
			cv.RemoveBindingInfo();
			return cv;
		}

		/// <summary>
		/// Adds a copy of each IEgdConsumedVar in the argument.
		/// </summary>
		/// <param name="otherVars">Variables to copy to this collection.</param>
		public void AddCopyOfVars(IEgdConsumedVar[] otherVars)
		{
			for (int i = 0; i < otherVars.Length; i++)
			{
				AddVarCopy(otherVars[i]);
			}
		}

		/// <summary>
		/// Removes the var from this location, both from variance and normal teritory.
		/// </summary>
		/// <param name="var">Variable that is of the same type to remove from this data point.</param>
		public void RemoveVar(IEgdConsumedVar var)
		{
			if(var == null)
				return;
			m_Vars.Remove((EgdConsumedVar)var);
			EgdConsumedVar cvar = var as EgdConsumedVar;
			if(cvar != null && object.ReferenceEquals(cvar.Owner, this))
				cvar.Owner = null;
			if(m_Producer != null)
				m_Producer.OnRemoveVar(cvar);
		}

		/// <summary>
		/// Removes the variable, and gives it to the exchange argument.
		/// </summary>
		/// <param name="var">The variable to move.</param>
		/// <param name="exch">The exchange receiving the variable.</param>
		internal void MoveVar(EgdConsumedVar var, EgdConsumedExchg exch)
		{
			if(var == null)
				return;
			m_Vars.Remove(var);
			if(exch != null)
				exch.AddVarFromUnboundSection(var);
		}

		/// <summary>
		/// Add variable to this collection.
		/// </summary>
		/// <param name="var">    Variable that is of the same type to copy to this exchange.</param>
		internal void AddVarFromExchange(EgdConsumedVar var)
		{
			var.Owner = this;
			m_Vars.Add(var);
		}

		/// <summary>
		/// Finds the variable matching the exact name specified.
		/// </summary>
		/// <param name="varName">Variable name to search in configuration space.</param>
		/// <returns>Null if not found or returns an IEgdConsumedVar.</returns>
		public IEgdConsumedVar FindVar(string varName)
		{
            if(m_Producer != null)
            {
                IEgdConsumedVar[] vars = m_Producer.FindConsumedVar(varName);
                // We will support multiple var instance, but only use the first one (probably the top-most).
                if (vars == null || vars.Length == 0)
                    return null;
                foreach(IEgdConsumedVar var in vars)
                {
                    if (var.ExchangeId == 0)   // we want only the consumed var not associated with an exchange...
                       return var;
                }
                return null;
			}
			else
			{
				foreach(EgdConsumedVar var in m_Vars)
				{
					if(var.Name == varName)
						return var;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives a snapshot of all unbound variables.
		/// </summary>
		public IEgdConsumedVar[] Vars
		{
			get
			{
				// get some copies for the caller...
				return m_Vars.ToArray();
			}
		}

		/// <summary>
		/// Sorts the variables in alphabetic order.
		/// </summary>
		public void SortVariables()
		{
			ConsumedVariablesSort sorter = new ConsumedVariablesSort(false);
			m_Vars.Sort(sorter);
		}


        /// <summary>
        /// Validate method.
        /// </summary>
        /// <param name="context">Previously displayed context used when building messages.</param>
        /// <param name="errors">List where errors should be recorded.</param>
        /// <param name="recurse">True to validate sub-tree objects, false to stop
        /// recursion.  This is the only time this flag means don't recurse, and
        /// in this case, do NOT call this method, ever pass false!
        /// </param>
        public void Validate(string context, ArrayList errors, bool recurse)
		{
			foreach(EgdConsumedVar var in m_Vars)
			{
				var.Validate(context, false, errors);
			}
		}

		/// <summary>
		/// Write a portion of document comparison traces specific to unbound variables in this
		/// class...
		/// </summary>
		/// <param name="dc">The differences collection to add the traces to.</param>
		/// <param name="context">Method context as delivered by invoker.</param>
		/// <param name="obj1">First object being compared.</param>
		/// <param name="obj2">Second object being compared.</param>
		/// <param name="swapcontext">True they compared objects should be swapped for human readability, false
		/// to leave them in place.</param>
		private void WalkUnboundVars(EgdDocumentDifferencesCollection dc, string context,
			EgdUnboundVarsCollection obj1, EgdUnboundVarsCollection obj2, bool swapcontext)
		{
			const string differenceType = "ReqdVar";

			// check for vars that exist in the "obj1" object, but not in the "obj2" var...
			string cng = context;
			for(int i=0; i<obj1.m_Vars.Count; i++)
			{
				EgdConsumedVar cvar1 = obj1.m_Vars[i];
				EgdConsumedVar cvar2 = (EgdConsumedVar)obj2.FindVar(cvar1.Name);

				// Check for the variable in the md Variables list...
				if(cvar2 == null)
				{
					if(!swapcontext)
						dc.Add(new EgdDocumentDifferencesValue
							(differenceType, cng, "Name", cvar1.Name, "Not Found"));
					else
						dc.Add(new EgdDocumentDifferencesValue
							(differenceType, cng, "Name", "Not Found", cvar1.Name));
					continue;
				}
			}
		}

		/// <summary>
		/// GetDifferences method.
		/// </summary>
		/// <param name="context">Previously displayed context used when building messages.</param>
		/// <param name="dc">Where the collection of differences will be placed by this method.</param>
		/// <param name="obj">Another such document that we are comparing to.</param>
		public void GetDifferences(string context, EgdDocumentDifferencesCollection dc,
			EgdUnboundVarsCollection obj)
		{
			const string differenceType = "ReqdVar";
			if(obj == null)
				return;

			// need to iterate through the UnBound dvars...which are stored in the document, not
			// produced/consumed vars...
			// also check for the other document being a superset, and check for same number
			// of variables, which is lightning fast now...
			string cng = context + ".ReqdVar";
			if(this.m_Vars.Count != obj.m_Vars.Count)
				dc.Add(new EgdDocumentDifferencesValue(differenceType, cng, "ReqdVar Count",
					m_Vars.Count.ToString(), obj.m_Vars.Count.ToString()));

			WalkUnboundVars(dc, cng, this, obj, false);
			WalkUnboundVars(dc, cng, obj, this, true);

			// now check for fundamental properties and for mismatched variable types.
			for(int i=0; i<m_Vars.Count; i++)
			{
				EgdConsumedVar cvar1 = m_Vars[i];
				EgdConsumedVar cvar2 = (EgdConsumedVar)obj.FindVar(cvar1.Name);
				if(cvar2 == null)
					continue;
				cvar1.GetDifferences(differenceType, cng, dc, cvar2);
			}
		}
	}
}
