/*
 * Static checks that turn EGD configuration values into EgdValidationResult entries, most of them
 * appended to a caller-supplied list. Simple field checks (spec version, IDs, names, PVN) stand
 * alone. IsAudible and GetAudibleDestinations decide which producer destinations a consumer can
 * hear, using network names, routing flags from the consumer profile, IP addresses and the
 * profile's transmission support. ValidateAdheranceToProfile checks a produced or consumed set of
 * exchanges against a profile: it runs ValidateExchange for each exchange and
 * ValidateVariableAttributes for each variable, and the latter calls ValidateVariableAlignment.
 * AddEgdVarToLocationSortedList builds an offset-ordered list of variables and health bits, and
 * ValidateLocationOverlap scans that list afterwards, so the list must be filled first.
 */
namespace CalleRia.EgdConfig
{
    using QuataTro.Util;
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Xml.Schema;
    using System.Net;

    using EgdCfgClientLibrary;

    public class ValidateMethods
    {
        public ValidateMethods()
        { }

        // Static Functions
        public static void EGDSpecVersion(string spec, ArrayList errors)
        {
            // An empty version string is reported with the same message as a version that is too
            // low, not with the bad-format message.
            if (spec.Length == 0)
            {
                errors.Add(new EgdValidationResult(EgdCoeConfigResources.ErrorMsgXML_EGDSpecVersion));
                return;
            }

            // Exactly one dot is required: "3.3" passes this check, while "3" and "3.3.1" are
            // reported as bad format.
            string[] parts = spec.Split('.');
            if (parts.GetLength(0) != 2)
            {
                errors.Add(new EgdValidationResult(EgdCoeConfigResources.ErrorMsgXML_EGDSpecVersionBadFormat));
                return;
            }

            try
            {
                // Non-numeric parts such as "3.x" throw here and are caught below as bad format.
                int major = int.Parse(parts[0]);
                int minor = int.Parse(parts[1]);
                // Combines the two parts so versions compare as one number. "3.3" gives 303 and
                // passes. "3.2" gives 302 and "2.99" gives 299, so both are reported. "3.03" also
                // gives 303 because each part is parsed as an integer.
                int sum = (major*100)+minor;
                if ((!(sum >= 303))) errors.Add(new EgdValidationResult(EgdCoeConfigResources.ErrorMsgXML_EGDSpecVersion));
            }
            catch
            {
                errors.Add(new EgdValidationResult(EgdCoeConfigResources.ErrorMsgXML_EGDSpecVersionBadFormat));
            }
        }

        /// <summary>
        /// Adds a result only when zero is disallowed and the value is zero. The message is filled
        /// with the attribute name and the name of the containing element.
        /// </summary>
        public static void ID(uint ID, bool allowValueOfZero, string attrname, string containedin, ArrayList errors)
        {
            if (!allowValueOfZero && ID == 0)
            {
                string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_ProducerIDZeroDisallowed;
                errors.Add(new EgdValidationResult(string.Format(msgTemplate, attrname, containedin)));
            }
        }

        /// <summary>
        /// Returns whether the exchange ID is usable. A result is added only when errors is
        /// non-null, so callers can pass null to test the value alone.
        /// </summary>
        public static bool ExchangeID(uint ID, string containedin, ArrayList errors)
        {
            try
            {
                uint exchangeId = ID;
                // Valid IDs lie in 1..0xFFFF, so 0 and 0x10000 are both rejected.
                if (exchangeId == 0 || exchangeId > 0x0000FFFF)
                {
                    if (errors != null)
                    {
                        string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_BadExchangeID;
                        errors.Add(new EgdValidationResult(string.Format(msgTemplate, ID, containedin)));
                    }
                    return false;
                }

                exchangeId &= 0x0000FFFF;   // mask off upper bits
                // Bit 15 (0x8000) is read as the multicast flag and bit 14 (0x4000) as the
                // broadcast flag.
                bool multicast = (exchangeId & 0x00008000) == 0x00008000;
                bool broadcast = (exchangeId & 0x00004000) == 0x00004000;
                // Both branches require the broadcast bit, so any ID with 0x4000 set fails
                // whatever the multicast bit holds. 0x4001 and 0xC001 fail, while 0x8001 and
                // 0x0001 pass.
                if ((multicast && broadcast == true) || (!multicast && broadcast == true))   // if multicast && broadcast || unitcast && broadcast
                {
                    if (errors != null)
                    {
                        string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_BadExchangeID;
                        errors.Add(new EgdValidationResult(string.Format(msgTemplate, ID, containedin)));
                    }
                    return false;
                }
            }
            catch
            {
                if(errors != null)
                {
                    string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_BadExchangeID;
                    errors.Add(new EgdValidationResult(string.Format(msgTemplate, ID, containedin)));
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Null and empty names give the same result; a name made only of spaces passes.
        /// </summary>
        public static void Name(string name, string attrName, string context, ArrayList errors)
        {
            if(name == null || name.Length == 0)
            {
                string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_NameEmpty;
                errors.Add(new EgdValidationResult(string.Format(msgTemplate, attrName, context)));
            }
        }


        /// <summary>
        /// Only a value that parses to exactly 1 is accepted. Null, non-numeric or out-of-range
        /// text, and any other number such as "2", add the PVN result.
        /// </summary>
        public static void Pvn(string value, ArrayList errors)
        {
            string msgTemplate;
            bool bad = true;

            try
            {
                int pvn = int.Parse(value);
                if (pvn == 1)
                    bad = false;
            }
            catch (System.Exception) { bad = true; }

            if (bad)
            {
                msgTemplate = EgdCoeConfigResources.ErrorMsgXML_PVN;
                errors.Add(new EgdValidationResult(msgTemplate));
            }

        }

        /// <summary>
        /// Decides whether a consumer at consumerAddress hears destination dest. The routing flags
        /// come from the profile's device info; when that is null, all routing stays off and only
        /// same-network cases can pass.
        /// </summary>
        public static bool IsAudible(IEgdProducerDestination dest, IEgdIPAddress consumerAddress, IEgdProfile consumerProfile)
        {
            BrabeLorEgdProfileDeviceInfo deviceInfo = (consumerProfile as EgdProfile).BrivoLinProfileDeviceInfo;
            bool useUnicastRouting = false;
            bool useBroadcastRouting = false;
            bool useMulticastRouting = false;
            bool isAtLocalDest = false;

            if (deviceInfo != null)
            {
                useUnicastRouting = deviceInfo.EnableUnicastRouting;
                useBroadcastRouting = deviceInfo.EnableBroadcastRouting;
                useMulticastRouting = deviceInfo.EnableMulticastRouting;

                // True when any of the three routing kinds is enabled. It lets the next check pass
                // consumers on a different network.
                isAtLocalDest = useUnicastRouting || useBroadcastRouting || useMulticastRouting ? true : false;
            }

            string deviceNetworkName = dest.NetworkName;
            string consumerNetworkName = consumerAddress.NetworkName;
            // Network names are compared ignoring case, so "Plant" and "PLANT" count as one
            // network.
            bool sameNetwork = String.Compare(deviceNetworkName, consumerNetworkName, true) == 0;

            //on separate networks the address is only audible when routing is enabled
            if (!isAtLocalDest && !sameNetwork)
            {
                return false;
            }

            // First get the IP addresses in the right objects
            IPAddress proposedDestIP = EgdIPAddressBase.GetIpAddress(dest);
            IPAddress consumerIP = EgdIPAddressBase.GetIpAddress(consumerAddress);

            // The destination's type is judged from the destination address alone. The checks
            // below try an exact address match, then broadcast, then multicast, and return at the
            // first that applies.
            bool isMulticast = SocketUtil.IsMulticastAddress(proposedDestIP);

            // Direct checks
            // If the addresses match, we just need to check if the consumer supports of the type (i.e., do they support
            // the type of transmission the producer is sending with). 
            if (proposedDestIP != null && proposedDestIP.Equals(consumerIP))
            {
                // Consuemr is identical
                if (isMulticast)
                {
                    // Note: with Multicast routing or on the same network a Multicast consumer with the same IP is audible.
                    if (useMulticastRouting || sameNetwork)
                    {
                        // A multicast destination equal to the consumer address, with neither
                        // multicast routing nor a shared network, does not return here. It falls
                        // through to the broadcast and multicast checks instead.
                        return consumerProfile.MulticastSupport;
                    }
                }
                else
                {
                    //Note: with Unicast routing or on the same network the unicast packet will be audible. 
                    return (useUnicastRouting || sameNetwork) && consumerProfile.UnicastSupport;
                }
            }

            // Broadcast checks ...
            // Note that the Broadcast address itself doesn't just hit the consumer with the same IP address as the producer,
            // but also all consumers with the same subnet, since that's the direction of Broadcast
            if (consumerProfile.BroadcastSupport)
            {
                // Inside this block BroadcastSupport is known to be true, so the returns below
                // always give true.
                if( useBroadcastRouting)
                {
                    // If routing over broadcast, the profile is audible unless this broadcast is a multicast address.
                    if(!isMulticast)
                    {
                        return consumerProfile.BroadcastSupport;
                    }
                }
                else
                {
                    // Consumer must have at least the same subnet mask as the producer (consumer could have a more general
                    // subnet, e.g., use a class 'C' mask while the producer only uses class 'D' masks, as long as everything
                    // else matches) ...
                    IPAddress consumerSubnetMask = EgdIPAddressBase.GetIpAddress(consumerAddress.SubnetMask, null, false);
                    // SocketUtil.IsBroadcast receives the destination, the consumer IP and the
                    // consumer's own subnet mask, so the outcome depends on the consumer's mask.
                    if (SocketUtil.IsBroadcast(proposedDestIP, consumerIP, consumerSubnetMask))
                    {
                        return consumerProfile.BroadcastSupport;
                    }
                }
            }

            // Multicast checks ... 
            if (consumerProfile.MulticastSupport && (useMulticastRouting || sameNetwork))
            {
                // Reached only when the exact-match and broadcast checks did not return; a
                // non-multicast destination here ends in false.
                if ( isMulticast)
                {
                    return consumerProfile.MulticastSupport;
                }
            }

            // For example, a unicast destination at a different address with no broadcast match is
            // inaudible.
            return false;
        }

        /// <summary>
        /// An exchange period of 0 s and 0 ns returns false before any address check is made.
        /// </summary>
        public static bool IsAudible(IEgdProducerDestination dest, IEgdIPAddress consumerAddress, IEgdProfile consumerProfile, IEgdTimeSpec exchangePeriod)
        {
            if (exchangePeriod.Nanoseconds == 0 && exchangePeriod.Seconds == 0)
            {
                //non-repeating exchanges are inaudible to everyone
                return false;
            }
            return IsAudible(dest, consumerAddress, consumerProfile);
        }

        /// <summary>
        /// Tests every destination against every IP address of the consumer. A destination audible
        /// from two of the consumer's addresses is added twice. A null profile gives an empty
        /// array.
        /// </summary>
        public static IEgdProducerDestination[] GetAudibleDestinations(IEgdConsumedData cd, IEgdProfile consumerProfile, IEgdProducerExchange producedExchange)
        {
            if (consumerProfile == null)
                return new IEgdProducerDestination[0];
            ArrayList list = new ArrayList();
            foreach (IEgdProducerDestination destination in producedExchange.Destinations)
            {
                // Make sure we have the IPAddress already (so we can have a nice common place to throw/log any exceptions)
                EgdIPAddressBase.GetIpAddress(destination);
                foreach (IEgdIPAddress consumerAddress in cd.Consumer.IPAddresses)
                {
                    // Because the exchange period is passed in, an exchange with a zero period
                    // yields no audible destinations.
                    bool audible = IsAudible(destination, consumerAddress, consumerProfile, producedExchange.Period);
                    if (audible)
                    {
                        list.Add(destination);
                    }
                }
            }
            return (IEgdProducerDestination[])list.ToArray(typeof(IEgdProducerDestination));
        }

        /// <summary>
        /// Reports an unsupported data type, or otherwise a string longer than the profile limit.
        /// It then always runs the alignment check, so one variable can produce two results.
        /// </summary>
        private static void ValidateVariableAttributes(IEgdProfile egdProfile, IEgdVar var, uint producerId, string devName, uint exchangeId, ArrayList errors, bool isWarning)
        {
            EgdDataTypes dType = var.DType;
            int length = var.Length;
            string varName = var.Name;

            // A type missing from the profile's data type collection is reported with the caller's
            // isWarning, unless it is one of the four bit types below.
            if (egdProfile.DataTypeCollection.Find(dType) == null)
            {
                string msg = EgdCoeConfigResources.ErrorMsgBind_IncompatibleDataType;
                msg = string.Format(msg, varName, exchangeId.ToString(), devName, producerId.ToString(), dType.ToString());

                //Signed bit data types are always reported as errors.
                switch (dType)
                {
                case EgdDataTypes.Bit7:
                case EgdDataTypes.Bit15:
                case EgdDataTypes.Innerbit7:
                case EgdDataTypes.Innerbit15:
                    isWarning = false;
                    break;

                default:
                    break;
                }

                errors.Add(MakeVarError(producerId, exchangeId, varName, msg, isWarning));
            }
            else if (dType == EgdDataTypes.STRING && egdProfile.MaxString > 0 && length > egdProfile.MaxString)
            {
                // The length limit applies only to STRING variables and only when MaxString is
                // positive, so MaxString 0 means no limit. For example, length 40 against
                // MaxString 32 is reported.
                string msg = EgdCoeConfigResources.ErrorMsgBind_VarStringTypeExceedsMaxLength;
                msg = string.Format(msg, length, varName, exchangeId.ToString(), devName, producerId.ToString(), egdProfile.MaxString);
                errors.Add(MakeVarError(producerId, exchangeId, varName, msg, isWarning));
            }

            // Runs even after a data type result, so a misalignment is reported independently.
            ValidateVariableAlignment(egdProfile, var, producerId, devName, exchangeId, errors, isWarning);
        }

        /// <summary>
        /// Offsets are in bits. Only 16-, 32- and 64-bit types are checked; any other type returns
        /// true. With errors null, a misalignment returns false and nothing is added.
        /// </summary>
        public static bool ValidateVariableAlignment(IEgdProfile egdProfile, IEgdVar var, uint producerId, string devName, uint exchangeId, ArrayList errors, bool isWarning)
        {
            if (EgdDataType.BitLength(var.DType) == 32)
            {
                // AlignDword is multiplied by 8 to give the bit step. With AlignDword 4 the step
                // is 32, so offset 48 (byte 6) is flagged and offset 64 passes. AlignDword 0 turns
                // the check off.
                if (egdProfile.AlignDword > 0 &&
                    (var.ValueOffset % (egdProfile.AlignDword * 8) != 0))
                {
                    if (errors == null)
                        return false;

                    // The location is written as byte.bit, with the byte padded to four digits:
                    // offset 83 gives "0010.3".
                    string loc = (var.ValueOffset / 8).ToString("0000") + '.' + (var.ValueOffset % 8).ToString();
                    string msg = EgdCoeConfigResources.ErrorMsgBind_VarDwordAlignment;
                    msg = string.Format(msg, loc, var.Name, exchangeId.ToString(), devName, producerId.ToString(), egdProfile.AlignDword);
                    errors.Add(MakeVarError(producerId, exchangeId, var.Name, msg, isWarning));
                    return false;
                }
            }
            else if (EgdDataType.BitLength(var.DType) == 16)
            {
                // AlignWord is a flag. When it is set, 16-bit values must start on a 16-bit
                // boundary, so offset 24 is flagged.
                if (egdProfile.AlignWord && var.ValueOffset % 16 != 0)
                {
                    if (errors == null)
                        return false;

                    string loc = (var.ValueOffset / 8).ToString("0000") + '.' + (var.ValueOffset % 8).ToString();
                    string msg = EgdCoeConfigResources.ErrorMsgBind_VarWordAlignment;
                    msg = string.Format(msg, loc, var.Name, exchangeId.ToString(), devName, producerId.ToString());
                    errors.Add(MakeVarError(producerId, exchangeId, var.Name, msg, isWarning));
                    return false;
                }
            }
            else if(EgdDataType.BitLength(var.DType) == 64)
            {
                // 64-bit values are always checked against a 64-bit boundary; no profile setting
                // turns this off.
                if (var.ValueOffset % 64 != 0 )
                {
                    if (errors == null)
                        return false;

                    string loc = (var.ValueOffset/8).ToString("0000") + '.' + (var.ValueOffset%8).ToString();
                    string msg = EgdCoeConfigResources.ErrorMsgBind_VarLongWordAlignment;
                    msg = string.Format(msg, loc, var.Name, exchangeId.ToString(), devName, producerId.ToString());
                    errors.Add(MakeVarError(producerId, exchangeId, var.Name, msg, isWarning));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a value entry for the variable and, when HealthOffset is not negative, a health
        /// entry too. On the first duplicate key it adds one result and returns false.
        /// </summary>
        public static bool AddEgdVarToLocationSortedList(IEgdVar var, SortedList sortedByLocationList, ArrayList errors,
                                                  uint exchangeId, uint producerId)
        {
            // Padding the offset to five digits and putting it first makes entries sort by offset,
            // so "00016Speed" sorts before "00128Alarm". Two entries clash only when offset and
            // name both match.
            string key = var.ValueOffset.ToString("00000") + var.Name;


            if (sortedByLocationList.Contains(key))
            {
                string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_VarsDifferent2;

                EgdValidationResult result = new EgdValidationResult(false);
                result.ExchangeId  = exchangeId;
                result.ProducerId = producerId;
                result.VariableName = var.Name;
                result.Message = string.Format(msgTemplate, var.Name, var.ValueOffset.ToString("00000"), exchangeId.ToString(),
                                              producerId.ToString());
                errors.Add(result);
                return false;
            }
            // The value entry stays in the list even if the health entry below turns out to be a
            // duplicate.
            sortedByLocationList.Add(key, var);
            if (var.HealthOffset >= 0)
            {
                // The ".Health" suffix keeps a variable's health key distinct from its value key.
                // ValidateLocationOverlap rebuilds this exact format to recognise health entries.
                key = var.HealthOffset.ToString("00000") + var.Name + ".Health";
                if (sortedByLocationList.Contains(key))
                {
                    string msgTemplate = EgdCoeConfigResources.ErrorMsgXML_VarsDifferent3;

                    EgdValidationResult result = new EgdValidationResult(false);
                    result.ExchangeId  = exchangeId;
                    result.ProducerId = producerId;
                    result.VariableName = var.Name;
                    result.Message = string.Format(msgTemplate, var.Name, var.ValueOffset.ToString("00000"),
                                                  exchangeId.ToString(), producerId.ToString());
                    errors.Add(result);
                    return false;
                }
                sortedByLocationList.Add(key, var);
            }
            return true;
        }

        /// <summary>
        /// Scans the entries in key order and compares each with the furthest-reaching earlier
        /// entry. Overlaps are reported as warnings; running past exchangeLength bytes is reported
        /// as an error. It expects a list built by AddEgdVarToLocationSortedList.
        /// </summary>
        public static void ValidateLocationOverlap(SortedList sortedEgdVariables, uint producerId, string devName,
                                                     uint exchangeId, string pageName, ArrayList errors, uint exchangeLength, bool exchangeLengthWasSet)
        {
            IEgdVar previousVar = null;
            bool previousVarIsHealth = false;
            // Despite its name, this holds the last occupied bit index of the tracked entry (start
            // + bits - 1). The value -1 means no entry is tracked yet.
            int previousEndingBitIndexPlus1 = -1;
            string previousLocationString = null;
            bool flagOverlap = false;
            for (int i = 0; i < sortedEgdVariables.Count; i++)
            {
                string key = sortedEgdVariables.GetKey(i) as string;
                IEgdVar currentVar = sortedEgdVariables[key] as IEgdVar;
                // An entry is a health bit exactly when its key equals the health key format built
                // for that variable.
                bool currentVarIsHealth = (key == (currentVar.HealthOffset.ToString("00000") + currentVar.Name + ".Health"));
                int currentStartingBitIndex = currentVar.HealthOffset;
                int currentNumBits = 1;     // assume health
                int currentEndingByte = 0;
                string currentLocationString = "";
                if (!currentVarIsHealth)
                {
                    currentNumBits = currentVar.NumBits;
                    currentStartingBitIndex = currentVar.ValueOffset;
                    // Counts bytes up to and including the last bit: 16 bits at offset 16 give
                    // (16+16+7)/8 = 4.
                    currentEndingByte = (currentStartingBitIndex + currentNumBits + 7) / 8;
                    currentLocationString = (currentVar.ValueOffset / 8).ToString("0000") + '.' + (currentVar.ValueOffset % 8).ToString();
                }
                else
                {
                    // A health bit occupies one bit, so its end byte is its byte index plus one:
                    // offset 19 gives 3.
                    currentEndingByte = currentVar.HealthOffset / 8 + 1;
                    currentLocationString = (currentVar.HealthOffset / 8).ToString("0000") + '.' + (currentVar.HealthOffset % 8).ToString();
                }
                // An entry overlaps when it starts at or before the tracked last bit. After 16
                // bits at offset 0 (last bit 15), an entry at 8 overlaps and an entry at 16 does
                // not.
                if (previousVar != null && currentStartingBitIndex <= previousEndingBitIndexPlus1)
                {
                    // flagOverlap stops the tracked entry from being reported again while
                    // consecutive entries keep overlapping it. Each overlapping entry is still
                    // reported itself.
                    if (!flagOverlap)
                    {
                        string msg = "";
                        if (previousVarIsHealth)
                        {
                            msg = EgdCoeConfigResources.ErrorMsg_ExchangeVariableHealthOverlap;
                            msg = string.Format(msg, previousVar.Name, previousLocationString, exchangeId, pageName, devName, producerId);
                        }
                        else
                        {
                            msg = EgdCoeConfigResources.ErrorMsg_ExchangeVariableOverlap;
                            msg = string.Format(msg, previousVar.Name, previousLocationString, exchangeId, pageName, devName, producerId);
                        }
                        errors.Add(MakeVarError(producerId, exchangeId, previousVar.Name, msg, true));
                    }
                    string msg2 = "";
                    if (currentVarIsHealth)
                    {
                        msg2 = EgdCoeConfigResources.ErrorMsg_ExchangeVariableHealthOverlap;
                        msg2 = string.Format(msg2, currentVar.Name, currentLocationString, exchangeId, pageName, devName, producerId);
                    }
                    else
                    {
                        msg2 = EgdCoeConfigResources.ErrorMsg_ExchangeVariableOverlap;
                        msg2 = string.Format(msg2, currentVar.Name, currentLocationString, exchangeId, pageName, devName, producerId);
                    }
                    errors.Add(MakeVarError(producerId, exchangeId, currentVar.Name, msg2, true));
                    flagOverlap = true;
                }
                else
                {
                    // A non-overlapping entry resets the flag, so the next overlap reports its
                    // earlier entry again.
                    flagOverlap = false;
                }
                // Overflow is checked only when the exchange length was set. With length 4, 16
                // bits at offset 24 end at byte 5 and are reported.
                if (exchangeLengthWasSet && currentEndingByte > exchangeLength)
                {
                    string msg3 = "";
                    if (currentVarIsHealth)
                    {
                        msg3 = EgdCoeConfigResources.ErrorMsg_ExchangeVariableHealthOverflow;
                        msg3 = string.Format(msg3, currentVar.Name, currentLocationString, exchangeId, pageName, devName, producerId, exchangeLength);
                    }
                    else
                    {
                        msg3 = EgdCoeConfigResources.ErrorMsg_ExchangeVariableOverflow;
                        msg3 = string.Format(msg3, currentVar.Name, currentLocationString, exchangeId, pageName, devName, producerId, exchangeLength);
                    }
                    errors.Add(MakeVarError(producerId, exchangeId, currentVar.Name, msg3, false));
                }
                // The tracked entry moves only when the current entry reaches further. An entry
                // nested inside a longer one leaves the longer one as the reference for later
                // overlaps.
                if (currentStartingBitIndex + currentNumBits - 1 > previousEndingBitIndexPlus1)
                {
                    previousVarIsHealth = currentVarIsHealth;
                    previousVar = currentVar;
                    previousEndingBitIndexPlus1 = currentStartingBitIndex + currentNumBits - 1;
                    previousLocationString = currentLocationString;
                }
            }
        }

        /// <summary>
        /// Builds a result tied to a producer, an exchange and a variable; isWarning sets the
        /// severity.
        /// </summary>
        private static EgdValidationResult MakeVarError(uint producerId, uint exchangeId, string varName, string message, bool isWarning)
        {

            EgdValidationResult result = new EgdValidationResult(isWarning);
            result.Message  = message;
            result.VariableName  = varName;
            result.ProducerId = producerId;
            result.ExchangeId = exchangeId;
            return result;
        }

        /// <summary>
        /// Builds a result like MakeVarError but with no variable name, for findings about a whole
        /// exchange.
        /// </summary>
        private static EgdValidationResult MakeExchangeError(uint producerId, uint exchangeId, string message, bool isWarning)
        {
            EgdValidationResult result = new EgdValidationResult(isWarning);
            result.Message = message;
            result.ProducerId = producerId;
            result.ExchangeId = exchangeId;
            return result;
        }

        /// <summary>
        /// Each destination whose type the profile does not support adds an error, not a warning.
        /// The type comes from the producer's GetDestinationGirth.
        /// </summary>
        private static void ValidateExchange(IEgdProfile egdProfile, IEgdProducerExchange producerExchange, IEgdProducer producer, ArrayList errors)
        {
            foreach (IEgdProducerDestination pd in producerExchange.Destinations)
            {
                EgdDestinationGirth girth = producer.GetDestinationGirth(pd);

                if (girth == EgdDestinationGirth.Multicast)
                {
                    if (egdProfile.MulticastSupport == false)
                    {
                        string msg = string.Format(EgdCoeConfigResources.ErrorMsg_ExchangeDestProfileMismatch, pd.IPAddress, producerExchange.ExchangeId, girth.ToString());
                        errors.Add(MakeExchangeError(producer.ProducerId, producerExchange.ExchangeId, msg, false));
                    }
                }
                else if (girth == EgdDestinationGirth.Broadcast)
                {
                    if (egdProfile.BroadcastSupport == false)
                    {
                        string msg = string.Format(EgdCoeConfigResources.ErrorMsg_ExchangeDestProfileMismatch, pd.IPAddress, producerExchange.ExchangeId, girth.ToString());
                        errors.Add(MakeExchangeError(producer.ProducerId, producerExchange.ExchangeId, msg, false));
                    }
                }
                else if (girth == EgdDestinationGirth.Unicast)
                {
                    if (egdProfile.UnicastSupport == false)
                    {
                        string msg = string.Format(EgdCoeConfigResources.ErrorMsg_ExchangeDestProfileMismatch, pd.IPAddress, producerExchange.ExchangeId, girth.ToString());
                        errors.Add(MakeExchangeError(producer.ProducerId, producerExchange.ExchangeId, msg, false));
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same checks for a consumed exchange but reports warnings. It returns true if
        /// any destination was classified as multicast, broadcast or unicast, whether or not the
        /// profile supports that type. It returns false when there are no destinations or only
        /// other types.
        /// </summary>
        private static bool ValidateExchange(IEgdProfile egdProfile, IEgdConsumedExchg consumedExchange, IEgdConsumer consumer, ArrayList errors)
        {
            bool anyDestinationUnderstodByProfile = false;

            //some errors are exchange level and some are destination level, all are considered warnings for now.
            foreach (IEgdProducerDestination pd in consumedExchange.Destinations)
            {
                EgdDestinationGirth girth = consumer.GetDestinationGirth(pd);

                if (girth == EgdDestinationGirth.Multicast)
                {
                    if (egdProfile.MulticastSupport == false)
                    {
                        string msg = string.Format(EgdCoeConfigResources.ErrorMsg_ExchangeDestProfileMismatch, pd.IPAddress, consumedExchange.ExchangeId, girth.ToString());
                        errors.Add(MakeExchangeError(consumer.ProducerId, consumedExchange.ExchangeId, msg, true));
                    }
                    anyDestinationUnderstodByProfile = true;
                }
                else if (girth == EgdDestinationGirth.Broadcast)
                {
                    if (egdProfile.BroadcastSupport == false)
                    {
                        string msg = string.Format(EgdCoeConfigResources.ErrorMsg_ExchangeDestProfileMismatch, pd.IPAddress, consumedExchange.ExchangeId, girth.ToString());
                        errors.Add(MakeExchangeError(consumer.ProducerId, consumedExchange.ExchangeId, msg, true));
                    }
                    anyDestinationUnderstodByProfile = true;
                }
                else if (girth == EgdDestinationGirth.Unicast)
                {
                    if (egdProfile.UnicastSupport == false)
                    {
                        string msg = string.Format(EgdCoeConfigResources.ErrorMsg_ExchangeDestProfileMismatch, pd.IPAddress, consumedExchange.ExchangeId, girth.ToString());
                        errors.Add(MakeExchangeError(consumer.ProducerId, consumedExchange.ExchangeId, msg, true));
                    }
                    anyDestinationUnderstodByProfile = true;
                }
            } // end of foreach loop.

            return anyDestinationUnderstodByProfile;
        }

        /// <summary>
        /// Checks the producer's exchanges and their variables. Variable results are warnings,
        /// except those that ValidateVariableAttributes forces to errors.
        /// </summary>
        public static IEgdValidationResult[] ValidateAdheranceToProfile(IEgdProfile egdProfile, IEgdProducedData producedData)
        {
            ArrayList errors = new ArrayList();
            IEgdProducerExchange[] producerExchanges = producedData.Producer.Exchanges;

            foreach (IEgdProducerExchange producerExchange in producerExchanges)
            {
                ValidateExchange(egdProfile, producerExchange, producedData.Producer, errors);
                foreach (IEgdProducerVar var in producerExchange.Vars)
                {
                    ValidateVariableAttributes(egdProfile, var, producedData.Producer.ProducerId, producedData.Producer.Name, producerExchange.ExchangeId, errors, true);
                }
            }
            // MaxExchanges 0 means no limit. The result carries no exchange ID because it concerns
            // the whole producer.
            if (egdProfile.MaxExchanges > 0 && producerExchanges.Length > egdProfile.MaxExchanges)
            {
                string msg = string.Format(EgdCoeConfigResources.ErrorMsg_MaxExchangeProfileMismatch, producerExchanges.Length, producedData.Producer.ProducerId, egdProfile.MaxExchanges);
                EgdValidationResult result = new EgdValidationResult(false);
                result.ProducerId = producedData.Producer.ProducerId;
                result.Message = msg;
                errors.Add(result);
            }
            return (EgdCfgClientLibrary.IEgdValidationResult[])errors.ToArray(typeof(EgdCfgClientLibrary.IEgdValidationResult));
        }

        /// <summary>
        /// Results come per required producer and exchange: destination warnings first, then the
        /// results for each variable.
        /// </summary>
        public static IEgdValidationResult[] ValidateAdheranceToProfile(IEgdProfile egdProfile, IEgdConsumedData boundConsumedData)
        {
            ArrayList errors = new ArrayList();

            string supportedTypes = "";
            string unsupportedTypes = "";
            string invalidDestinationType = "";

            // Each of these three strings holds "Multicast", "Unicast" or "Broadcast" only when
            // the profile supports that type, and is empty otherwise. They fill the last three
            // placeholders of the not-audible message.
            if (egdProfile.MulticastSupport)
                supportedTypes = "Multicast";

            if (egdProfile.UnicastSupport)
                unsupportedTypes = "Unicast";

            if (egdProfile.BroadcastSupport)
                invalidDestinationType = "Broadcast";

            foreach (IEgdRequiredProducer producer in boundConsumedData.Consumer.RequiredProducers)
            {
                foreach (IEgdConsumedExchg consumedExchange in producer.ConsumedExchanges)
                {
                    // Snapshot of the count, so the check below can tell whether ValidateExchange
                    // added anything for this exchange.
                    int errorCount = errors.Count;
                    bool profileDestinationUnderstood = ValidateExchange(egdProfile, consumedExchange, boundConsumedData.Consumer, errors);

                    foreach (IEgdConsumedVar var in consumedExchange.Vars)
                    {
                        // if no destination is understood by the profile and no errors were generated yet, report the exchange as not audible.
                        if (!profileDestinationUnderstood && errorCount == errors.Count)
                        {
                            // Added at most once per exchange, because after the first variable
                            // adds it the count no longer matches the snapshot. An exchange with
                            // no variables never gets it. The result's exchange ID is 0, though
                            // the message names the exchange.
                            string msg = EgdCoeConfigResources.ErrorMsg_ReqProducerExchangeNotAudible;
                            msg = string.Format(msg, consumedExchange.ExchangeId.ToString(), producer.Name, producer.ProducerId.ToString(),
                                                boundConsumedData.Consumer.Name, boundConsumedData.Consumer.ProducerId.ToString(), supportedTypes, unsupportedTypes, invalidDestinationType);
                            errors.Add(MakeExchangeError(boundConsumedData.Consumer.ProducerId, 0, msg, false));
                        }

                        // Variable results use the consumed data's own ProducerId, while the
                        // exchange results above use the consumer's ProducerId.
                        ValidateVariableAttributes(egdProfile, var, boundConsumedData.ProducerId, boundConsumedData.Consumer.Name, consumedExchange.ExchangeId, errors, true);
                    }
                }
            }
            return (EgdCfgClientLibrary.IEgdValidationResult[])errors.ToArray(typeof(EgdCfgClientLibrary.IEgdValidationResult));
        }

    } // End of class ValidateMethods
} // End of namespace CalleRia.EgdConfig
