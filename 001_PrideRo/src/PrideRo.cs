/*
 * Defines plain mutable record types whose values are set by their constructors and then read or
 * changed through read-write properties. recordSingle holds a flag and two strings, and recordDiff
 * holds eight strings in positional order. privSetting parses one comma-separated text line into a
 * four-part numeric privSettingKey plus a trimmed value string. privSettingKey.EqualityComparer
 * lets hashed collections compare keys by their four numbers rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrideRo
{
    /// <summary>
    /// Stores the flag and both strings exactly as passed, with no validation, so null strings are
    /// kept and returned as null.
    /// </summary>
    public class recordSingle
    {
        private bool bLeftPane;
        private string sLine;
        private string sDetails;

        public recordSingle(bool blp, string s1, string s2)
        {
            bLeftPane = blp;
            sLine = s1;
            sDetails = s2;
        }

        public bool leftPane
        {
            get
            {
                return bLeftPane;
            }
            set
            {
                bLeftPane = value;
            }
        }

        public string line
        {
            get
            {
                return sLine;
            }
            set
            {
                sLine = value;
            }
        }

        public string details
        {
            get
            {
                return sDetails;
            }
            set
            {
                sDetails = value;
            }
        }

    }//end of class recordSingle

    /// <summary>
    /// The constructor arguments are positional: s1 is the line, s2 through s6 fill IED,
    /// AccessPoint, LDevice, LNode and DataObj, and s7 and s8 fill the two values-and-attributes
    /// strings, so swapping arguments silently swaps columns.
    /// </summary>
    public class recordDiff
    {
        private string sLine;
        private string sIED;
        private string sAccessPoint;
        private string sLDevice;
        private string sLNode;
        private string sDataObj;
        private string sLValuesAndAttributes1;
        private string sLValuesAndAttributes2;

        public recordDiff(string s1, string s2, string s3, string s4, string s5, string s6,
                          string s7, string s8)
        {
            sLine = s1;
            sIED = s2;
            sAccessPoint = s3;
            sLDevice = s4;
            sLNode = s5;
            sDataObj = s6;
            sLValuesAndAttributes1 = s7;
            sLValuesAndAttributes2 = s8;
        }

        public string line
        {
            get
            {
                return sLine;
            }
            set
            {
                sLine = value;
            }
        }

        public string IED
        {
            get
            {
                return sIED;
            }
            set
            {
                sIED = value;
            }
        }
        public string AccessPoint
        {
            get
            {
                return sAccessPoint;
            }
            set
            {
                sAccessPoint = value;
            }
        }
        public string Ldevice
        {
            get
            {
                return sLDevice;
            }
            set
            {
                sLDevice = value;
            }
        }
        public string Lnode
        {
            get
            {
                return sLNode;
            }
            set
            {
                sLNode = value;
            }
        }
        public string DataObj
        {
            get
            {
                return sDataObj;
            }
            set
            {
                sDataObj = value;
            }
        }
        public string Lvaluesandattributes1
        {
            get
            {
                return sLValuesAndAttributes1;
            }
            set
            {
                sLValuesAndAttributes1 = value;
            }
        }
        public string Lvaluesandattributes2
        {
            get
            {
                return sLValuesAndAttributes2;
            }
            set
            {
                sLValuesAndAttributes2 = value;
            }
        }
    }// end of class recordDiff

    /// <summary>
    /// The class itself does not override Equals or GetHashCode, so two keys with equal numbers
    /// only match when the nested EqualityComparer is passed to the dictionary or set.
    /// </summary>
    public class privSettingKey
    {
        private uint uiModbus;
        private short iGroup;
        private short iModule;
        private short iItem;

        public class EqualityComparer : IEqualityComparer<privSettingKey>
        {
            /// <summary>
            /// True only when all four parts match; neither argument is checked for null, so a null
            /// key throws NullReferenceException.
            /// </summary>
            public bool Equals(privSettingKey x, privSettingKey y)
            {
                return (x.modbus == y.modbus && x.grp == y.grp && x.module == y.module && x.item == y.item);
            }// end of function Equals

            /// <summary>
            /// Convert.ToInt32 throws OverflowException for a modbus value above 2147483647, and
            /// the shorts are sign-extended to int before the XOR. For example, modbus 3, grp 1,
            /// module 2 and item 0 hash to 3^1^2^0 = 0, the same as an all-zero key, so collisions
            /// are common and Equals decides.
            /// </summary>
            public int GetHashCode(privSettingKey x)
            {
                // get the hash simply by XORing the members.
                return ((System.Convert.ToInt32(x.modbus) ^ x.grp ^ x.module ^ x.item));
            }// end of function GetHashCode
        }//end of class EqualityComparer

        /// <summary>
        /// Assigns through the properties, which write straight to the backing fields.
        /// </summary>
        public privSettingKey(uint uiMdb, short iG, short iM, short iI)
        {
            modbus = uiMdb;
            grp = iG;
            module = iM;
            item = iI;
        }

        public uint modbus
        {
            get
            {
                return uiModbus;
            }
            set
            {
                uiModbus = value;
            }
        }

        public short grp
        {
            get
            {
                return iGroup;
            }
            set
            {
                iGroup = value;
            }
        }

        public short module
        {
            get
            {
                return iModule;
            }
            set
            {
                iModule = value;
            }
        }

        public short item
        {
            get
            {
                return iItem;
            }
            set
            {
                iItem = value;
            }
        }

    }//end of class privSettingKey

    public class privSetting
    {
        private privSettingKey Key;
        private string sName;
        private string sValue;

        /// <summary>
        /// Trim is called on sV, so a null value throws NullReferenceException; name is left null.
        /// </summary>
        public privSetting(uint uiMdb, short iG, short iM, short iI, string sV)
        {
            Key = new privSettingKey(uiMdb, iG, iM, iI);
            sValue = sV.Trim();
        }

        public privSetting(string sSetting)
        {
            char[] e = new char[] { ',' };
            // Empty entries are dropped, so "1,,2,3,4" yields four fields and every field after
            // the gap shifts one place left.
            string[] x = sSetting.Split(e, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than four fields Key stays null, and later calls to EqualityComparer with
            // this key would throw.
            if (x.Count() >= 4)
            {
                // Spaces and tabs inside each number are removed before the base-10 parse, so " 40
                // 001,2, 3,4" gives 40001, 2, 3, 4. Non-digit text throws FormatException, and
                // numbers outside the target type's range throw OverflowException.
                Key = new privSettingKey(Convert.ToUInt32(x[0].Replace(" ", "").Replace("\t", ""), 10),
                                         Convert.ToInt16(x[1].Replace(" ", "").Replace("\t", ""), 10),
                                         Convert.ToInt16(x[2].Replace(" ", "").Replace("\t", ""), 10),
                                         Convert.ToInt16(x[3].Replace(" ", "").Replace("\t", ""), 10));
            }

            // Only the fifth field becomes the value; with "1,2,3,4,a,b" the value is "a", so a
            // value containing a comma is cut off. Without a fifth field the value stays null.
            if (x.Count() >= 5)
            {
                value = x[4].Trim();
            }
        }

        /// <summary>
        /// Neither constructor sets the name, so it stays null until assigned.
        /// </summary>
        public string name
        {
            get
            {
                return sName;
            }
            set
            {
                sName = value;
            }
        }

        public string value
        {
            get
            {
                return sValue;
            }
            set
            {
                sValue = value;
            }
        }

        /// <summary>
        /// Replacing the key does not touch name or value.
        /// </summary>
        public privSettingKey key
        {
            get
            {
                return Key;
            }
            set
            {
                Key = value;
            }
        }

    }//end of class privSetting
}// end of PrideRo
