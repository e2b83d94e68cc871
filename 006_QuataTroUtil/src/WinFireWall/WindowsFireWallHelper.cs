/*
 * Adds, finds, enables, disables and removes Windows Firewall port and application entries through
 * the NetFwTypeLib COM interfaces. Almost every public operation checks WMIuserInfo.IsVistaOrLater
 * first: on those systems it works on the INetFwPolicy2 rule collection, building a new policy
 * object on each call; otherwise it works on the current profile of the INetFwMgr that the
 * constructor creates. Rules added here get the same text in Name and Description, and
 * FindRuleByName looks rules up by Description, so finds and removals only see rules whose
 * Description holds that name. Failures are logged through JalmeDor.WriteLineIf and reported as
 * false. Some methods rethrow when throwExceptions is true; others never rethrow.
 */
using System;
using System.Collections.Generic;
using NetFwTypeLib;
using IPProtocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_;
using Scope = NetFwTypeLib.NET_FW_SCOPE_;

namespace QuataTro.Util.WinFireWall
{
	public  class WindowsFireWallHelper
	{
		/// <summary>
		/// Legacy firewall manager created once per instance; it backs every non-Vista path,
		/// CurrentFirewallProfile and AllowIcmpInboundEchoRequests.
		/// </summary>
		private INetFwMgr m_FirewallManager;

		public WindowsFireWallHelper( )
		{
			m_FirewallManager = (INetFwMgr) new NetFwMgr( );
		}

	

        /// <summary>
        /// Convenience overload: the port number is turned into its decimal text, for example 8080
        /// becomes "8080", and no remote ports are given.
        /// </summary>
        public bool AddPort(Int64 portNum, IPProtocol protocol, string portName, string remoteAddresses, Scope scope, bool throwExceptions,
                              NET_FW_PROFILE_TYPE2_ profileType)
        {
            return AddPort(portNum.ToString(), protocol, portName, remoteAddresses, scope, throwExceptions, profileType, null);
        }

		/// <summary>
		/// On Vista or later everything goes to AddPortRule; the legacy path opens a single port in
		/// the current profile and ignores profileType and remotePortNums.
		/// </summary>
		public bool AddPort(string portNums, IPProtocol protocol, string portName, string remoteAddresses, Scope scope, bool throwExceptions,
							  NET_FW_PROFILE_TYPE2_ profileType,string remotePortNums)
		{
			if (WMIuserInfo.IsVistaOrLater ) 
				return AddPortRule(portNums, protocol, portName,  remoteAddresses, scope, throwExceptions, profileType,remotePortNums );

			try
			{
				// Get the type of the port
				Type portType = Type.GetTypeFromProgID( "HNetCfg.FWOpenPort" );

				// Instansiate an instance of the port
				INetFwOpenPort myPort = (INetFwOpenPort) Activator.CreateInstance( portType );

				if (myPort != null)
				{

				    // Set the properties of the port
				    if (!string.IsNullOrEmpty(portNums))
				    {
				        // The legacy open-port object holds one number, so only the first entry of
				        // a comma list is used: "80,443" opens port 80 alone.
				        string[] ports = portNums.Split(new char[]{','});
				        Int64 portNum;
				        // When the first entry is not a number, TryParse leaves portNum at 0 and
				        // port 0 is assigned.
				        Int64.TryParse(ports[0], out portNum);
				        myPort.Port = (int)portNum;
				    }

					myPort.Protocol = protocol;
					myPort.Name = portName;
					if( remoteAddresses != null )
						myPort.RemoteAddresses = remoteAddresses;
					// Scope is only written when it differs from the value the new object already
					// has.
					if( myPort.Scope != scope )
						myPort.Scope = scope;

					// Add the new port to the Globaly Open Ports object
					m_FirewallManager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(myPort);
					return true;
				}
			}
			catch( Exception ex )
			{
				JalmeDor.WriteLineIf( JalmeDor.TraceError, "Windows Firewall: Unable to add port " + portNums + ".  Exception:  " + ex.Message );
				// A bare throw rethrows the original exception with its stack after the error has
				// been logged.
				if( throwExceptions )
					throw;
			}

			// Reached when the COM object could not be created or when an exception was logged and
			// not rethrown.
			return false;
	}		//	bool AddPort(...)

        /// <summary>
        /// Builds an enabled inbound allow rule whose Name and Description are both portName, so
        /// FindRuleByName can later match it. LocalPorts gets the whole portNums string, so comma
        /// lists and ranges are kept as given. Nothing here checks for an existing rule with the
        /// same name before adding.
        /// </summary>
        public bool AddPortRule(string portNums, IPProtocol protocol, string portName, string remoteAddresses, Scope scope, bool throwExceptions,
	                          NET_FW_PROFILE_TYPE2_ profileType, string remotePortNums)
        {
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);  

                if (policy2 != null)
                {
                    ////	Get the Firewall rules
                    INetFwRules netFwRules = policy2.Rules;

                    // Get the type of the rule
                    Type ruleType = Type.GetTypeFromProgID("HNetCfg.FwRule");

                    // Instansiate an instance of the firewall rule
                    INetFwRule myrule = (INetFwRule)Activator.CreateInstance(ruleType);
                    if (myrule != null)
                    {
                        // Set the properties of the rule
                        myrule.Description = portName;
                        myrule.Name = portName;
                        // The profile-type flags are stored as an int, so several profiles can be
                        // combined in one value.
                        myrule.Profiles = (int)profileType;
                        myrule.Enabled = true;
                        myrule.Protocol = (int)protocol;
                        myrule.LocalPorts = portNums;
                        if (!string.IsNullOrEmpty(remotePortNums))
                            myrule.RemotePorts = remotePortNums;



                        myrule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                        // The same fixed Grouping resource string is used for application rules in
                        // AddApplicationRule.
                        myrule.Grouping = "@firewallapi.dll,-23255";
                        
                            // remoteAddresses goes into RemoteAddresses on the rule path, as
                            // on the legacy path.
                            myrule.RemoteAddresses = remoteAddresses;
                            // "All" applies the rule to every interface type.
                            myrule.InterfaceTypes = "All";

                        // Only inbound traffic is covered; no outbound rule is created.
                        myrule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;

                        // Add the new rule to the firewall rules
                        netFwRules.Add(myrule);
                        return true;
                    }
                    else
                        JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to create new rule when adding a port rule for port " + portNums + " name: " + portName);

                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy anager when adding a port rule for port " + portNums + " name: " + portName);

            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to add port  rule " + portNums + ".  Exception:  " + ex.Message);
                if (throwExceptions)
                    throw;
            }

            return false;
        }

        /// <summary>
        /// Convenience overload that passes the port as text and no remote ports.
        /// </summary>
        public bool RemovePort(Int64 portNum, IPProtocol protocol, string portName,  bool throwExceptions)
        {
            return RemovePort(portNum.ToString(), protocol, portName, throwExceptions, null);
        }

        /// <summary>
        /// Legacy path: removes nothing unless HasPort matches the exact text, protocol and name,
        /// and returns true both after removing and when nothing matched.
        /// </summary>
        public bool RemovePort(string portNums, IPProtocol protocol, string portName,  bool throwExceptions, string remotePortNums)
        {
            if (WMIuserInfo.IsVistaOrLater)
                return RemovePortRule(portNums, protocol, portName, throwExceptions,remotePortNums);

            try
            {
                if (HasPort(portNums, protocol, portName, throwExceptions, remotePortNums))
                {
                    Int64 portNum = 0;
                    if (!string.IsNullOrEmpty(portNums))
                    {
                        string[] ports = portNums.Split(new char[]{','});
                        // Removal is keyed by number and protocol, so only the first entry of a
                        // comma list is used, and unparsable text gives port 0.
                        Int64.TryParse(ports[0], out portNum);
                    }
                    // Remove takes no name, so any open port with this number and protocol is
                    // removed once HasPort has matched by name.
                    m_FirewallManager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove((int)portNum, protocol);
                }

                return true;
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Error when removing port number: " + portNums + " protocol: " + protocol.ToString() +
                               ".  Exception: " + ex.Message);
                if (throwExceptions)
                    throw;
            }

            return false;
        }

        /// <summary>
        /// Finds the port number registered under this name and protocol, then removes it by
        /// number; errors are logged and give false, and are never rethrown.
        /// </summary>
        public bool RemovePortBasedOnNameAndProtocolNotNumber(IPProtocol protocol, string portName )
        {
            if (WMIuserInfo.IsVistaOrLater)
                return RemovePortRuleBasedOnNameAndProtocolNotNumber(protocol,portName);
            try
            {
                Int64 portNum ;
                if (HasPortBasedOnNameAndProtocolNotNumber(protocol, portName, out  portNum))
                {
                    m_FirewallManager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove((int)portNum, protocol);
                }

                return true;
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Error when removing port name: " + portName + " protocol: " + protocol.ToString() +
                               ".  Exception: " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Checks through HasPort (which leads to HasPortRule on these systems) before touching
        /// anything. It returns true when no rule matched or after removal, and false only when the
        /// policy could not be created or an exception was logged and not rethrown.
        /// </summary>
        private bool RemovePortRule(string portNums, IPProtocol protocol, string portName, bool throwExceptions, string remotePortNums)
        {
		    try
		    {
                if (HasPort(portNums, protocol, portName, throwExceptions, remotePortNums))
		    	{
					Type policyType = Type.GetTypeFromProgID( "HNetCfg.FWPolicy2" );

					INetFwPolicy2 policy2 = (INetFwPolicy2) Activator.CreateInstance( policyType );

					if (policy2 != null)
					{
                        ////	Get the Firewall rules
                        INetFwRules netFwRules = policy2.Rules;

                        // The rule is found a second time here because HasPort gives only a yes or
                        // no, not the rule itself.
                        INetFwRule existingRule = FindRuleByName(portName, netFwRules);
                        if (existingRule != null)
                        {
                            // An empty portNums or remotePortNums skips that comparison; otherwise
                            // the stored string must be identical, so "80,443" does not match
                            // "443,80".
                            if (string.IsNullOrEmpty(portNums) || existingRule.LocalPorts == portNums)
                            {
                                if (string.IsNullOrEmpty(remotePortNums) || existingRule.RemotePorts == remotePortNums)
                                    netFwRules.Remove(portName);
                            }
                        }
						
					    return true;
					}
					else
						JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when removing a port rule for local port(s) " + portNums + " remote port(s) " + remotePortNums + " name: " + portName);


				}
                else
				    return true;

		    	
		    }
		    catch( Exception ex )
		    {
		    	JalmeDor.WriteLineIf( JalmeDor.TraceError, "Windows Firewall: Unable to remove port  rule " + portNums + ".  Exception:  " + ex.Message );
		    	if( throwExceptions )
		    		throw;
		    }

			return false;
	}		//	bool RemovePortRule(...)

        /// <summary>
        /// Name-and-protocol variant of RemovePortRule; the port number found by the lookup is not
        /// needed, and exceptions are logged and never rethrown.
        /// </summary>
        private bool RemovePortRuleBasedOnNameAndProtocolNotNumber(IPProtocol protocol, string portName)
        {
            try
            {
                Int64 portNum;
                if (HasPortRuleBasedOnNameAndProtocolNotNumber(protocol,portName, out portNum))
                {

                    Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");
                    INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                    if (policy2 != null)
                    {
                        ////	Get the Firewall rules
                        INetFwRules netFwRules = policy2.Rules;

                        INetFwRule existingRule = FindRuleByName(portName, netFwRules);
                        // The protocol is checked again on the freshly found rule before it is
                        // removed by name.
                        if (existingRule != null && existingRule.Protocol == (int)protocol)
                            netFwRules.Remove(portName);

                        return true;
                    }
                    else
                        JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when removing a port rule for local port name: " + portName);
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to remove port name " + portName + ".  Exception:  " + ex.Message);
            }

            return false;
        }

		/// <summary>
		/// Convenience overload that compares full file paths.
		/// </summary>
		public bool HasApplication(string fileName, string firewallRulename)
		{
			return HasApplication( fileName, firewallRulename, false );
		}

		/// <summary>
		/// Legacy path: scans the authorized applications and needs both a case-insensitive file
		/// match and a case-insensitive name match. With ignoreFilePathWhenMatching, only the
		/// file-name part of each stored path is compared, so the caller passes "app.exe" rather
		/// than a full path. Any exception is swallowed and gives false.
		/// </summary>
		public bool HasApplication( string fileName, string firewallRuleName, bool ignoreFilePathWhenMatching )
		{
		    if (WMIuserInfo.IsVistaOrLater)
		        return HasApplicationRule(fileName, firewallRuleName, ignoreFilePathWhenMatching);

		    try
			{
				System.Collections.IEnumerator authApps = CurrentFirewallProfile.AuthorizedApplications._NewEnum;
				while( authApps.MoveNext() )
				{
					INetFwAuthorizedApplication authApp = (INetFwAuthorizedApplication) authApps.Current;
					string fileToCompare;

					if( ignoreFilePathWhenMatching )
						fileToCompare = System.IO.Path.GetFileName(authApp.ProcessImageFileName);
					else
						fileToCompare =  authApp.ProcessImageFileName;

					if( string.Compare( fileToCompare, fileName, true ) == 0 && authApp.Name.Equals( firewallRuleName, StringComparison.InvariantCultureIgnoreCase ) )
						return true;
				}
			}
			catch {}

			return false;
		}
        /// <summary>
        /// Convenience overload that compares full application paths.
        /// </summary>
        private bool HasApplicationRule(string fileName, string firewallRuleName)
        {
            return HasApplicationRule(fileName, firewallRuleName, false);
        }

        /// <summary>
        /// Scans every rule and returns true at the first one whose application path (or its file
        /// name) and Name both match, ignoring case. Rules with no ApplicationName, such as port
        /// rules, are skipped by the empty check.
        /// </summary>
        private bool HasApplicationRule(string fileName, string firewallRuleName, bool ignoreFilePathWhenMatching)
        {
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                if (policy2 != null)
                {
                    ////	Get the Firewall rules
                    INetFwRules netFwRules = policy2.Rules;
                    foreach (INetFwRule fwRule in netFwRules)
                    {
                        string fileToCompare;

                        if (ignoreFilePathWhenMatching)
                            fileToCompare = System.IO.Path.GetFileName(fwRule.ApplicationName);
                        else
                            fileToCompare = fwRule.ApplicationName;

                        if (!string.IsNullOrEmpty(fileToCompare) && fileToCompare.Equals(fileName, StringComparison.InvariantCultureIgnoreCase)
                            && fwRule.Name.Equals(firewallRuleName, StringComparison.InvariantCultureIgnoreCase))
                            return true;
                    }
                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for application rule " + firewallRuleName + " filepath: " + fileName);               
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to remove application rule " + firewallRuleName + ".  Exception:  " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Convenience overload with the port as text, no remote ports and no rethrow.
        /// </summary>
        public bool HasPort(Int64 portNum, IPProtocol protocol, string portName)
        {
            return HasPort(portNum.ToString(), protocol, portName, false, null);
        }

        /// <summary>
        /// Overload that never rethrows.
        /// </summary>
        public bool HasPort(string portNums, IPProtocol protocol, string portName, string remotePortNums)
        {
            return HasPort(portNums, protocol, portName, false, remotePortNums);
        }

		/// <summary>
		/// Legacy path: compares the whole portNums string with each open port's number as text, so
		/// "80" matches port 80 but "80,443" matches nothing. Exceptions are swallowed, so
		/// throwExceptions has an effect only on the Vista path.
		/// </summary>
		public bool HasPort( string portNums, IPProtocol protocol, string portName, bool throwExceptions, string remotePortNums)
		{
			if (WMIuserInfo.IsVistaOrLater)
				return HasPortRule(portNums, protocol, portName, throwExceptions, remotePortNums);

			try
			{
				System.Collections.IEnumerator openPorts = CurrentFirewallProfile.GloballyOpenPorts._NewEnum;
				while( openPorts.MoveNext() )
				{
					INetFwOpenPort openPort = (INetFwOpenPort) openPorts.Current;
				    if (openPort.Port.ToString() == portNums && openPort.Protocol == protocol &&
				        openPort.Name.Equals(portName, StringComparison.InvariantCultureIgnoreCase))
				        return true;
				}
			}
			catch {}

			return false;
		}

        /// <summary>
        /// portNum is set to 0 first so the out value is assigned on every path; on a legacy match
        /// it receives the first open port with this protocol and name.
        /// </summary>
        public bool HasPortBasedOnNameAndProtocolNotNumber(IPProtocol protocol, string portName,out Int64 portNum)
	    {
	        portNum = 0;
            if (WMIuserInfo.IsVistaOrLater)
                return HasPortRuleBasedOnNameAndProtocolNotNumber(protocol, portName, out portNum);
            
            try
            {
                System.Collections.IEnumerator openPorts = CurrentFirewallProfile.GloballyOpenPorts._NewEnum;
                while (openPorts.MoveNext())
                {
                    INetFwOpenPort openPort = (INetFwOpenPort)openPorts.Current;
                    if (openPort.Protocol == protocol &&
                        openPort.Name.Equals(portName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        portNum = openPort.Port;
                        return true;
                    }
                }
            }
            catch { }

            return false;
	    }

      /// <summary>
      /// Only the first rule whose Description equals portName (exact, case-sensitive) is checked.
      /// Its LocalPorts must equal portNums exactly and its protocol must match; RemotePorts is
      /// checked only when remotePortNums is given. For example, a rule with LocalPorts "80,443" is
      /// not found with portNums "80".
      /// </summary>
      public bool HasPortRule(string portNums, IPProtocol protocol, string portName, bool throwExceptions, string remotePortNums)
        {
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                if (policy2 != null)
                {

                    ////	Get the Firewall rules
                    INetFwRules netFwRules = policy2.Rules;

                    string ports = portNums;
                    INetFwRule existingRule = FindRuleByName(portName, netFwRules);
                    if (existingRule != null && existingRule.LocalPorts == ports && existingRule.Protocol == (int)protocol && 
                                                (string.IsNullOrEmpty(remotePortNums) || existingRule.RemotePorts == remotePortNums))
                    {
                        return true;
                    }
                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for port rule for port " + portNums + " protocol: " + protocol.ToString());
            }
            catch (System.IO.FileNotFoundException)
            {
                // A FileNotFoundException gives false with no log entry, even when throwExceptions
                // is true.
                return false;
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for port  rule " + portNums + ".  Exception:  " + ex.Message);
                if (throwExceptions)
                    throw;
            }

            return false;
        }

        /// <summary>
        /// Matches on Description, not Name, with a case-sensitive comparison; returns the first
        /// match or null when none exists.
        /// </summary>
        private INetFwRule FindRuleByName(string portName,  INetFwRules rules)
        {
            foreach (INetFwRule r in rules)
            {
                if (r.Description == portName)
                    return r;
            }

            return null;
        }
       
        /// <summary>
        /// True when the first rule with this Description has the given protocol. portNum gets the
        /// first comma entry of LocalPorts, or stays 0 when LocalPorts is empty or the entry is not
        /// a plain number, such as "5000-5010" or "*".
        /// </summary>
        public bool HasPortRuleBasedOnNameAndProtocolNotNumber(IPProtocol protocol, string portName, out Int64 portNum)
    	{
            portNum = 0;
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                if (policy2 != null)
                {

                    ////	Get the Firewall rules
                    INetFwRules netFwRules = policy2.Rules;

                    INetFwRule existingRule = FindRuleByName(portName, netFwRules);
                    if (existingRule != null && existingRule.Protocol == (int)protocol)
                    {
                        if (!string.IsNullOrEmpty(existingRule.LocalPorts))
                        {
                            string[] ports = existingRule.LocalPorts.Split(new char[] { ',' });
                            Int64.TryParse(ports[0], out portNum);
                        }
                        return true;
                    }
                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for port rule for port name " + portName + " protocol: " + protocol.ToString());
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for port name " + portName + ".  Exception:  " + ex.Message);
            }

            return false;
    	}


        /// <summary>
        /// Sets Enabled on the first matching entry and returns true; returns false when nothing
        /// matched. The Vista path matches on the rule Name (not Description), exact LocalPorts
        /// text and protocol. The legacy path matches the port number as text and swallows every
        /// exception.
        /// </summary>
        public bool ModifyPortEnabled(string portNums, IPProtocol protocol, string portName, bool throwExceptions, bool enable)
        {
            if (WMIuserInfo.IsVistaOrLater)
            {
                try
                {
                    Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                    INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                    if (policy2 != null)
                    {
                        ////	Get the Firewall rules
                        INetFwRules rules = policy2.Rules;
                        string ports = portNums;

                        foreach (INetFwRule existingRule in rules)
                        {
                            // Unlike FindRuleByName, the name check here uses Name and ignores
                            // case.
                            if (existingRule.LocalPorts == ports && existingRule.Protocol == (int)protocol &&
                                existingRule.Name.Equals(portName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                existingRule.Enabled = enable;
                                return true;
                            }
                        }
                    }
                    else
                        JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for port rule for port " + portNums + " protocol: " + protocol.ToString());
                }
                catch (Exception ex)
                {
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to modify port rule " + portNums + ".  Exception:  " + ex.Message);
                    if (throwExceptions)
                        throw;
                }
            }
            else
            {
                try
                {
                    System.Collections.IEnumerator openPorts = CurrentFirewallProfile.GloballyOpenPorts._NewEnum;
                    while (openPorts.MoveNext())
                    {
                        INetFwOpenPort openPort = (INetFwOpenPort)openPorts.Current;
                        if (openPort.Port.ToString() == portNums && openPort.Protocol == protocol &&
                            openPort.Name.Equals(portName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            openPort.Enabled = enable;
                            return true;
                        }
                    }
                }
                catch { }
            }

            return false;
        }

		/// <summary>
		/// The legacy path removes the authorized application by its image file name once
		/// HasApplication finds it with a full-path match. It returns true whether or not the
		/// application was present.
		/// </summary>
		public bool RemoveApplication(string fileName, string appName, bool throwExceptions)
		{
			if (WMIuserInfo.IsVistaOrLater )
				return RemoveApplicationRule(fileName, appName, throwExceptions);

			try
			{
				if( HasApplication( fileName, appName ) )
					m_FirewallManager.LocalPolicy.CurrentProfile.AuthorizedApplications.Remove( fileName );
	
				return true;
			}
			catch( Exception ex )
			{
				JalmeDor.WriteLineIf( JalmeDor.TraceError, "Windows Firewall: Error when removing application: " + fileName + " Exception:  " + ex.Message );
				if( throwExceptions )
					throw;
			}

			return false;
	}		//	RemoveApplication(...)

        /// <summary>
        /// Removes by rule Name only; fileName is not consulted and no existence check happens
        /// first.
        /// </summary>
        private bool RemoveApplicationRule(string fileName, string appName, bool throwExceptions)
        {
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 netFwPolicy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                if (netFwPolicy2 != null)
                {
                    INetFwRules netFwRules = netFwPolicy2.Rules;
                    netFwRules.Remove(appName);

                    return true;
                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when removing an application rule " + appName);   
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall:  Unable to remove application rule " + appName + ".  Exception:  " + ex.Message);
                if (throwExceptions)
                    throw;
            }

            return false;
        }

		/// <summary>
		/// Legacy path: registers the executable as an authorized application in the current
		/// profile; serviceName and profileType only take effect on the Vista path.
		/// </summary>
		public bool AddApplication(bool enable, string name, string fileName, string remoteAddresses,
									 Scope scope, bool throwExceptions,string serviceName,
                                     NET_FW_PROFILE_TYPE2_ profileType)
		{
			if (WMIuserInfo.IsVistaOrLater )
				return AddApplicationRule(enable,  name, fileName,  remoteAddresses, scope, throwExceptions,serviceName, profileType);
			
			try
			{
				// Get the type of the application
				Type portType = Type.GetTypeFromProgID( "HNetCfg.FwAuthorizedApplication" );

				// Instansiate an instance of the application
				INetFwAuthorizedApplication myapp = (INetFwAuthorizedApplication) Activator.CreateInstance( portType );

				if (myapp != null)
				{
					// Set the properties of the application
					myapp.Enabled = enable;
					myapp.Name = name;
					myapp.ProcessImageFileName = fileName;
					if( remoteAddresses != null)
						myapp.RemoteAddresses = remoteAddresses;
					myapp.Scope = scope;

					// Add the new application to the authorized applications
					m_FirewallManager.LocalPolicy.CurrentProfile.AuthorizedApplications.Add( myapp );

					return true;
				}
			}
			catch( Exception ex )
			{
				JalmeDor.WriteLineIf( JalmeDor.TraceError, "Windows Firewall: Unable to add application " + name + ".  Exception:  " + ex.Message );
				if( throwExceptions )
					throw;
			}

			return false;
		}		//	bool AddApplication(...)

        /// <summary>
        /// Builds an inbound allow rule for the executable, with Name and Description both set to
        /// name so later lookups by either field find it.
        /// </summary>
        private bool AddApplicationRule(bool enable, string name, string fileName, string remoteAddresses, Scope scope,
            bool throwExceptions, string serviceName, NET_FW_PROFILE_TYPE2_ profileType)
        {
           

            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                if (policy2 != null)
                {

                    ////	Get the Firewall rules
                    INetFwRules netFwRules = policy2.Rules;

                    // Get the type of the rule
                    Type ruleType = Type.GetTypeFromProgID("HNetCfg.FwRule");

                    // Instansiate an instance of the firewall rule
                    INetFwRule myrule = (INetFwRule)Activator.CreateInstance(ruleType);
                    if (myrule != null)
                    {
                        // Set the properties of the rule
                        myrule.Description = name;
                        myrule.Name = name;
                        myrule.ApplicationName = fileName;
                        // The service restriction is only set when a service name is given;
                        // otherwise the rule applies to the executable as a whole.
                        if (!string.IsNullOrEmpty(serviceName))
                        {
                            myrule.serviceName = serviceName;
                        }
                        myrule.Profiles = (int)profileType;

                        myrule.Enabled = true;
          
                        myrule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                        myrule.Grouping = "@firewallapi.dll,-23255";
                        
                            myrule.InterfaceTypes = "All";

                        myrule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;

                        // Add the new rule to the firewall rules
                        netFwRules.Add(myrule);
                        return true;
                    }
                    else
                        JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall:  Unable to create new rule when adding application " + name);

                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall:  Unable to access policy manager when adding application " + name);
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall:  Unable to add application rule " + name + ".  Exception:  " + ex.Message);
                if (throwExceptions)
                    throw;
            }

            return false;
        }

        /// <summary>
        /// Works only on the policy-rule API, with no version check. Every rule whose application
        /// and Name match gets its Profiles set, not just the first, and the result says whether
        /// any rule matched.
        /// </summary>
        public bool ModifyApplicationRuleNetworkProfilesToAll(string fileName, string firewallRuleName, bool ignoreFilePathWhenMatching)
        {
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                if (policy2 != null)
                {
                    bool foundRule = false;
                    
                    ////	Get the Firewall rules
                    INetFwRules netFwRules = policy2.Rules;
                    foreach (INetFwRule fwRule in netFwRules)
                    {
                        string fileToCompare;

                        if (ignoreFilePathWhenMatching)
                            fileToCompare = System.IO.Path.GetFileName(fwRule.ApplicationName);
                        else
                            fileToCompare = fwRule.ApplicationName;

                        if (!string.IsNullOrEmpty(fileToCompare) && fileToCompare.Equals(fileName, StringComparison.InvariantCultureIgnoreCase)
                            && fwRule.Name.Equals(firewallRuleName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            foundRule = true;
                            // int.MaxValue sets every profile bit, so the rule applies in all
                            // network profiles.
                            fwRule.Profiles = int.MaxValue;
                        }
                    }

                    return foundRule;
                }
                else
                    JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to access policy manager when searching for application rule " + firewallRuleName + " filepath: " + fileName);
            }
            catch (Exception ex)
            {
                JalmeDor.WriteLineIf(JalmeDor.TraceError, "Windows Firewall: Unable to remove application rule " + firewallRuleName + ".  Exception:  " + ex.Message);
            }

            return false;
        }

		/// <summary>
		/// Reads LocalPolicy.CurrentProfile again on each access instead of caching it.
		/// </summary>
		private INetFwProfile CurrentFirewallProfile
		{
			get { return m_FirewallManager.LocalPolicy.CurrentProfile; }
		}

        /// <summary>
        /// Indicates whether the firewall is enabled or disabled
        /// Returns true if its enabled
        /// </summary>
        public bool FirewallIsEnabled
        {
            get
            {
                // On Vista or later only the private profile's state is reported; nothing here
                // catches COM errors, so they reach the caller.
                if (WMIuserInfo.IsVistaOrLater)
                {
                    Type policyType = Type.GetTypeFromProgID("HNetCfg.FWPolicy2");

                    INetFwPolicy2 policy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                    return policy2[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE];
                }
                else
                    return CurrentFirewallProfile.FirewallEnabled;
            }
        }

		/// <summary>
		/// Turns on/off Allow inbound ECHO 
		/// </summary>
		public bool AllowIcmpInboundEchoRequests
		{
			// Always uses the legacy manager's current profile, with no Vista check, for both
			// reading and writing.
			get
			{
				return m_FirewallManager.LocalPolicy.CurrentProfile.IcmpSettings.AllowInboundEchoRequest;
			}
			set
			{
				m_FirewallManager.LocalPolicy.CurrentProfile.IcmpSettings.AllowInboundEchoRequest = value;
			}
		}

	

	


}
}
