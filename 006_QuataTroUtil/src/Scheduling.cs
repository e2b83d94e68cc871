using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using QuataTro.Automation;



namespace QuataTro.Util
{
	#region Priority control class
	/// <summary>
	/// Dispose has no finalizer, so the priority is restored only when Dispose is called, typically
	/// from a using block.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public class ThreadPriorityShifter : IDisposable
	{
		private bool m_Shifted;
		private ThreadPriority m_PrevPriority;
		/// <summary>
		/// The shift applies to the constructing thread, and Dispose restores whichever thread
		/// calls it, so both calls must happen on the same thread.
		/// </summary>
		public ThreadPriorityShifter(bool shiftPriority, ThreadPriority tempPriority)
		{
			if(shiftPriority)
			{
				m_PrevPriority = Thread.CurrentThread.Priority;
				m_Shifted = true;
				Thread.CurrentThread.Priority = tempPriority;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			if(m_Shifted)
			{
				Thread.CurrentThread.Priority = m_PrevPriority;
				// Clearing the flag makes a second Dispose a no-op.
				m_Shifted = false;
			}
		}

		#endregion
	}
	#endregion

	#region Addressing functions
	public class ProtocolUtil
	{
		public static char AddressSeparatorCharacter = ',';
		public static char AddressProtocolNameSeparatorCharacter = '#';


		/// <summary>
		/// Test whether a given address is of type protocl.
		/// </summary>
		/// <param name="protocol">Protocol name condifered addressing type</param>
		/// <param name="address">Address string</param>
		/// <returns>TRUE if <paramref name="protocol"/> and <paramref name="address"/>
		/// matches.</returns>
		/// <remarks>
		/// For example, given c++ mapping address "OPC#Tag.1.A", it returns TRUE if
		/// <paramref name="protocol"/> equal to ProtocolNames.OPC, and FALSE.
		/// otherwise.
		/// </remarks>
		public static bool HasProtocolAddress(ProtocolNames protocol, string address)
		{
			// This is a substring search, not a prefix match, so "XOPC#..." or a "OPC#" inside
			// another protocol's address also counts as present.
			if(address != null &&
				address.IndexOf(protocol.ToString() + AddressProtocolNameSeparatorCharacter) >= 0)
				return true;
			return false;
		}

		/// <summary>
		/// Extracts the POU name and address for it from a symbol.
		/// </summary>
		/// <param name="protocol">If this refers to User, then can return a POU name or "." to refer to the default POU. All other values extract actual addresses</param>
		/// <param name="address">The string representation of the mapping address for a symbol</param>
		/// <returns>the extracted POU name or address or the empty string or null if the address information for the designated protocol does not exist</returns>
		public static string GetAddressPerProtocol(
			ProtocolNames protocol,
			string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				return "";
			}
			string[] addresses;
			// The CSV splitter is used only when quotes are present, because AddAddressPreProtocol
			// wraps entries containing commas or quotes in quotes.
			if(address.IndexOf('"') == -1)
				addresses = address.Split(AddressSeparatorCharacter);
			else addresses = CsvFileReader.CsvSplit(address, AddressSeparatorCharacter.ToString());
			foreach (string curAddr in addresses)
			{
				string[] splitAddr = curAddr.Split(AddressProtocolNameSeparatorCharacter); 
				// Protocol names are matched case-insensitively here, unlike in
				// HasProtocolAddress.
				if (splitAddr.Length > 0 && string.Compare(splitAddr[0], protocol.ToString(), true) == 0)
				{
					// Everything after the first '#' is returned, so "OPC#a#b" yields "a#b"; an
					// entry with no '#' returns "".
					return (splitAddr.Length > 1 ? curAddr.Substring(splitAddr[0].Length + 1) : "");
				}
			}
			return "";
		}
		/// <summary>
		/// Add the given protocol and address pair to the existing address,
		/// separated by the address separator.
		/// </summary>
		/// <param name="protocol">CSS addressing type to be added</param>
		/// <param name="existingAddress">Address string on which other addressing methods
		/// to be added.</param>
		/// <param name="addressToAdd">Address of that <paramref name="protocol"/>
		/// to be added</param>
		/// <returns>Resulting address</returns>
		/// <remarks>
		/// For example, we need to add OPC address, call this method with
		/// <paramref name="protocol"/> = ProtocolNames.OPC and <paramref name="existingAddress"/>
		/// is null and <paramref name="addressToAdd"/> = "Tag.1.A" to get result:
		/// "OPC#Tag.1.A". Using this method multiple times can get multiple protocol addresses
		/// separated by ','.
		/// </remarks>
		public static string AddAddressPreProtocol(
			ProtocolNames protocol,
			string existingAddress,
			string addressToAdd)
		{
			if(addressToAdd == null)
				addressToAdd = string.Empty;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(existingAddress == null ? "" : existingAddress);
			if(sb.Length > 0)
				sb.Append(AddressSeparatorCharacter);
			// Quoting keeps an address containing the separator from being split apart when it is
			// parsed again.
			bool quote = addressToAdd.IndexOf(AddressSeparatorCharacter) >= 0 || addressToAdd.IndexOf('"') >= 0;
			if(quote)
				sb.Append("\"");
			sb.Append(protocol.ToString());
			sb.Append(AddressProtocolNameSeparatorCharacter);
			sb.Append(addressToAdd);
			if(quote)
				sb.Append("\"");
			return sb.ToString();
		}

		/// <summary>
		/// Determines OPC/user ownership for a symbol
		/// </summary>
		/// <param name="address">String representation of mapping address</param>
		/// <param name="workstationOwned">if true, we can determine owning. If false, we know only Ownership::USER is important to our result</param>
		/// <returns>true if OPC owned</returns>
		public static bool SymbolIsOpcUaOwned(string address, bool workstationOwned)
		{
			// An empty address is treated as OPC owned.
			if (string.IsNullOrEmpty(address))
			{
				return true;
			}
			if (workstationOwned)
			{
				string[] addresses;
				if(address.IndexOf('"') == -1)
				{
					addresses = address.Split(AddressSeparatorCharacter);
				}
				else
				{
					addresses = CsvFileReader.CsvSplit(address, AddressSeparatorCharacter.ToString());
				}
				foreach (string curAddr in addresses)
				{
					string[] splitAddr = curAddr.Split(AddressProtocolNameSeparatorCharacter);
					// Only the first entry with a recognised protocol that is not in this list
					// decides the result, and it is OPC owned only when that protocol is UA.
					if (splitAddr.Length > 0 && Enum.TryParse(splitAddr[0], out ProtocolNames protocol) &&	//below are the ones that mean "not OPC" for sure
						protocol != ProtocolNames.DGI &&
						protocol != ProtocolNames.SRTP &&
						protocol != ProtocolNames.CIP &&
						protocol != ProtocolNames.ECSHNET &&
						protocol != ProtocolNames.MODBUS)
					{
						return protocol == ProtocolNames.UA;
					}
				}
			}
			else
			{
				//workstation not owned. We can only tell for sure if protocol addresses are present
				return HasProtocolAddress(ProtocolNames.DGI, address);
			}
			// When no entry settles the question, the symbol is treated as OPC owned.
			return true;	//default
		}

		/// <summary>
		/// Returns a list of all protocol prefixes (in order of appearance) in an address string
		/// </summary>
		/// <param name="address">the address to search</param>
		/// <returns>a list of protocol prefixes or the empty list</returns>
		/// <remarks>
		/// We only return protocols that are recognized by this code and whose string
		/// representation appears in the enum.
		/// </remarks>
		public static List<ProtocolNames> GetAllProtocols(string address)
		{
			List<ProtocolNames> foundProtos = new List<ProtocolNames>();
			string[] addresses;
			// A null address throws here, unlike the other parsing methods.
			if(address.IndexOf('"') == -1)
			{
				addresses = address.Split(AddressSeparatorCharacter);
			}
			else
			{
				addresses = CsvFileReader.CsvSplit(address, AddressSeparatorCharacter.ToString());
			}
			foreach (string curAddr in addresses)
			{
				string[] splitAddr = curAddr.Split(AddressProtocolNameSeparatorCharacter);
				//note that we "break" out of the below after finding the FIRST protocol-like token. That's the handling of bad parse strings
				// where the actual address part has a # in it.
				if (splitAddr.Length > 0)
				{
					for (int i = 0; i < splitAddr.Length; i++)
					{
						//first protocol is presumably the real atom
						string nextVal = splitAddr[i];
						if(!string.IsNullOrEmpty(nextVal))
						{
							// Enum.TryParse is case-sensitive and also accepts numeric strings, so
							// a token such as "3" is reported as a protocol.
							if (System.Enum.TryParse(nextVal, out ProtocolNames protocol))
							{
								foundProtos.Add(protocol);
								break;
							}
						}
					}
				}

			}
			return foundProtos;
		}
	}
	#endregion
}
