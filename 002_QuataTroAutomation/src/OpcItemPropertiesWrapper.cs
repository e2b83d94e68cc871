/*
 * Wraps an OPCITEMPROPERTIES struct and turns its unmanaged array of properties into managed
 * OpcItemProperty objects. The first read of OpcItemProperties copies each entry, releases it,
 * frees the array block and caches the list; later reads return copies of that cache.
 * SetOpcItemProperties instead fills the cache from plain id, value and error arrays, so a later
 * read returns those without touching unmanaged memory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices; // for the marshalling tools

namespace QuataTro.Automation
{
    // class to marshal/fetch the exact data for an IOPCItemProperties.GetItemProperies call
    public class OpcItemPropertiesWrapper
    {
        private OPCITEMPROPERTIES _OpcItemPropsStruct;
        private List<OpcItemProperty> _LastCalculatedProperties;
        public OpcItemPropertiesWrapper(OPCITEMPROPERTIES itemProps)
        {
            _OpcItemPropsStruct = itemProps;
        }
        public int hrErrorID
        {
            get { return _OpcItemPropsStruct.hrErrorID; }
            set { _OpcItemPropsStruct.hrErrorID = value; }
        }
        public int dwNumProperties
        {
            get { return _OpcItemPropsStruct.dwNumProperties; }
            set { _OpcItemPropsStruct.dwNumProperties = value; }
        }
        public IntPtr pItemProperties
        {
            get { return _OpcItemPropsStruct.pItemProperties; }
            set { _OpcItemPropsStruct.pItemProperties = value; }
        }
        public OpcItemProperty[] OpcItemProperties
        {
            get
            {
                // The cache must be checked first: the unmanaged block is freed on the first read,
                // so reading pItemProperties again would reach released memory.
                if (_LastCalculatedProperties != null)
                    return _LastCalculatedProperties.ToArray();
                List<OpcItemProperty> props = new List<OpcItemProperty>();
                System.IntPtr itemAddr = _OpcItemPropsStruct.pItemProperties;
                // Entries sit back to back, so each address is the previous one plus the
                // marshalled struct size.
                int cb = Marshal.SizeOf(typeof(OpcItemProperty));
                if (_OpcItemPropsStruct.pItemProperties != IntPtr.Zero)
                {
                    for (int i = 0; i < _OpcItemPropsStruct.dwNumProperties; i++)
                    {
                        OpcItemProperty property = (OpcItemProperty)Marshal.PtrToStructure(itemAddr, typeof(OpcItemProperty));
                        props.Add(property);
                        // DestroyStructure frees memory owned by fields inside the entry, once the
                        // entry has been copied into the managed object.
                        Marshal.DestroyStructure(itemAddr, typeof(OpcItemProperty));
                        itemAddr = new IntPtr(itemAddr.ToInt64() + cb);
                    }
                }
                // Frees the array block itself. FreeCoTaskMem does nothing with IntPtr.Zero, so a
                // missing array still yields an empty cached list.
                Marshal.FreeCoTaskMem(_OpcItemPropsStruct.pItemProperties);
                _LastCalculatedProperties = props;
                return props.ToArray();
            }
        }
        /// <summary>
        /// Builds one property per id, taking the error and value at the same index when those
        /// arrays are long enough; each property's name is the enum name of its id.
        /// </summary>
        public int SetOpcItemProperties(int[] props, object[] values, uint[] errors)
        {
            int firstError = 0;
            List<OpcItemProperty> newProps = new List<OpcItemProperty>();
            for (int i = 0; i < props.Length; i++)
            {
                OpcItemProperty p = new OpcItemProperty();
                p.PropertyId = (OpcItemPropertyIds)props[i];
                p.PropertyName = p.PropertyId.ToString();
                if (errors != null && errors.Length > i)
                {
                    p.hrErrorID = (int)errors[i];
                    // Compared as unsigned, failure codes with the high bit set rank above 0 and
                    // above other success codes. For example, errors {0, 0x80070057, 1} return
                    // 0x80070057 as an int.
                    if ((uint)firstError < errors[i])
                        firstError = (int)errors[i];
                }
                if (values != null && values.Length > i)
                    p.PropertyValue = values[i];
                newProps.Add(p);
            }
            _LastCalculatedProperties = newProps;
            return firstError;
        }
    }
}
