/*
 * Holds one destination of a produced exchange: host name, IP address and network name, on top of
 * EgdIPAddressBase, whose Address value backs IPAddress. Instances are built by copying or by XML
 * import. They are paired and compared field by field by Matches and GetDifferences when two
 * exchanges are diffed, ordered by host name plus IP address, and written back out as XML
 * attributes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using QuataTro.Automation;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{
    #region EgdProducerDestination
    public class EgdProducerDestination : EgdIPAddressBase, IEgdProducerDestination, IHasConfigExtensions, IXmlSerialize, IXmlSerializable, IComparable
    {
        public const string XmlElementName = "Destination";

        public EgdProducerDestination()
        {
        }

        /// <summary>
        /// Copy constructor; reads the three destination fields of other, so other must not be
        /// null.
        /// </summary>
        public EgdProducerDestination(IEgdProducerDestination other)
            : this()
        {
            Copy(other);
        }

        /// <summary>
        /// Sets only the three string fields and does not call the base-class Copy overload below.
        /// </summary>
        public void Copy(IEgdProducerDestination other)
        {
            IPAddress = other.IPAddress;
            HostName = other.HostName;
            NetworkName = other.NetworkName;
        }

        public override void Copy(IEgdIPAddress destAddr)
        {
            base.Copy(destAddr);
        }

        /// <summary>
        /// Equal only when network name, host name and IP address are all identical under ordinal,
        /// case-sensitive comparison; the exchange's destination walk uses this to pair
        /// destinations of two exchanges.
        /// </summary>
        public bool Matches(IEgdProducerDestination other)
        {
            if (String.CompareOrdinal(NetworkName, other.NetworkName) != 0)
            {
                return false;
            }
            if (String.CompareOrdinal(HostName, other.HostName) != 0)
            {
                return false;
            }
            if (String.CompareOrdinal(IPAddress, other.IPAddress) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Orders by host name followed by IP address, joined into one string and compared ignoring
        /// case, the same key DestinationsSort uses; any other argument type, null included, throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj is IEgdProducerDestination)
            {
                IEgdProducerDestination other = (IEgdProducerDestination)obj;
                return string.Compare(HostName + IPAddress, other.HostName + other.IPAddress, true);
            }
            throw new ArgumentException("object is not a IEgdProducerDestination");
        }
        #region IEgdProducerDestination Members
        /// <summary>
        /// Address and IPAddress read and write the same base-class value, so setting either
        /// changes both.
        /// </summary>
        [Browsable(false)]
        public override string Address
        {
            get
            {
                return IPAddress;
            }
            set
            {
                IPAddress = value;
            }
        }

        public string IPAddress
        {
            get
            {
                return base.Address;
            }
            set
            {
                base.Address = value;
            }
        }
        #endregion

        /// <summary>
        /// Appends one difference row per field whose values differ ignoring case, with this
        /// object's value first and obj's second.
        /// </summary>
        public void GetDifferences(string xmlContext, string context, EgdDocumentDifferencesCollection dc, IEgdProducerDestination obj)
        {
            if (string.Compare(HostName, obj.HostName, true) != 0)
            {
                dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "HostName", HostName, obj.HostName));
            }
            if (string.Compare(IPAddress, obj.IPAddress, true) != 0)
            {
                dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "IPAddress", IPAddress, obj.IPAddress));
            }
            if (string.Compare(NetworkName, obj.NetworkName, true) != 0)
            {
                dc.Add(new EgdDocumentDifferencesValue(xmlContext, context, "NetworkName", NetworkName, obj.NetworkName));
            }
        }

        public void Validate(string context, ArrayList errors, uint producerId, uint exchangeId)
        {
            ValidateBase(context, errors, producerId, exchangeId);
        }

        /// <summary>
        /// Only attributes present on the element are assigned, so absent ones keep their current
        /// values.
        /// </summary>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("HostName"))
            {
                HostName = reader.AttrToString("HostName");
            }
            if (reader.HasAttribute("IPAddress"))
            {
                IPAddress = reader.AttrToString("IPAddress");
            }
            if (reader.HasAttribute("NetworkName"))
            {
                NetworkName = reader.AttrToString("NetworkName");
            }
        }
        /// <summary>
        /// Writes each of the three fields only when non-empty, then lets the base class add its
        /// own attributes.
        /// </summary>
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            if (HostName != String.Empty)
            {
                writer.WriteAttr("HostName", HostName);
            }
            if (IPAddress != String.Empty)
            {
                writer.WriteAttr("IPAddress", IPAddress);
            }
            if (NetworkName.Length > 0)
            {
                writer.WriteAttr("NetworkName", NetworkName);
            }
            base.ExportXmlAttributes(writer);
        }
    }
    #endregion
}
