/*
 * Holds a file's status and lock details and turns them into a flat byte array and back. GetBytes
 * writes the fields in a fixed order, Sizeof computes the exact length of that layout, and the
 * byte-array constructor reads the same order back, so all three must change together. The layout
 * is: a 4-byte UTF-8 length and the user ID text, a read-only flag, a 4-byte size, and three
 * 8-byte tick counts (creation, last access, last write). These are followed by the exists flag,
 * the lock request byte, the error flag, a 4-byte length and the error message text, and the lock
 * status byte. Multi-byte numbers go through BitConverter, so they use the machine's byte order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuataTro.Automation
{
    public class FileStatusEx
    {
        /// <summary>
        /// Written and read as one raw byte, and the reader casts it back without checking, so an
        /// unnamed number is kept as it is.
        /// </summary>
        public enum LockRequestType : byte
        {
            None = 0,
            Lock = 1,
            Unlock = 2,
            LockStatus = 3,
            UnlockAndDelete = 4,
            Relock = 5,
            ForceUnlockAndDelete = 6
        }

        public enum LockStatusType : byte
        {
            Undefined = 0,
            Unlocked = 1,
            LockedByRequester = 2,
            Locked = 3
        }

        bool m_ReadOnly;
        uint m_FileSize;
        DateTime m_CreationTime;
        DateTime m_LastWriteTime;
        DateTime m_LastAccessTime;
        bool m_Exists;
        string m_UserID;
        LockRequestType m_LockRequest;
        LockStatusType m_LockStatus;
        bool m_IsLocked;
        bool m_Error;
        string m_Errormsg;

        public bool IsLockedByMe(string userid)
        {
            // The comparison ignores case, so a stored owner "Operator" matches "operator".
            return (0 == string.Compare(userid, m_UserID, true));
        }

        public bool Error
        {
            set
            { m_Error = value; }
            get
            { return m_Error; }
        }

        public string ErrorMsg
        {
            set
            { m_Errormsg = value; }
            get
            { return m_Errormsg; }
        }

        public bool Exists
        {
            set { m_Exists = value; }
            get { return m_Exists; }
        }
        public bool ReadOnly
        {
            set { m_ReadOnly = value; }
            get { return m_ReadOnly; }
        }
        public uint FileSize
        {
            set { m_FileSize = value; }
            get { return m_FileSize; }
        }
        public DateTime CreationTime
        {
            set { m_CreationTime = value; }
            get { return m_CreationTime; }
        }
        public DateTime LastAccessTime
        {
            set { m_LastAccessTime = value; }
            get { return m_LastAccessTime; }
        }
        public DateTime LastWriteTime
        {
            set { m_LastWriteTime = value; }
            get { return m_LastWriteTime; }
        }

        public string UserID
        {
            set
            {
                m_UserID = value;
            }
            get
            {
                return m_UserID;
            }
        }
        public LockRequestType LockRequest
        {
            set
            {
                m_LockRequest = value;
            }
            get
            {
                return m_LockRequest;
            }
        }
        public LockStatusType LockStatus
        {
            set
            {
                m_LockStatus = value;
            }
            get
            {
                return m_LockStatus;
            }
        }
        public bool IsLocked
        {
            get
            {
                // Depends only on the user ID text, not on LockStatus or LockRequest, so a file
                // can report Unlocked status and still be locked here.
                return (m_UserID.Length > 0);
            }
        }

        public FileStatusEx()
        {
            m_ReadOnly = false;
            m_FileSize = 0;
            // DateTime.MinValue, which is zero ticks, stands for a time that has not been filled
            // in.
            m_CreationTime = DateTime.MinValue;
            m_LastWriteTime = DateTime.MinValue;
            m_LastAccessTime = DateTime.MinValue;
            // Strings start empty rather than null because Sizeof, GetBytes and IsLocked read
            // their lengths and byte counts directly.
            m_UserID = "";
            m_Exists = false;
            m_LockRequest = LockRequestType.None;
            m_LockStatus = LockStatusType.Undefined;
            m_IsLocked = false;
            m_Error = false;
            m_Errormsg = "";
        }

        public FileStatusEx(byte[] bytes)
            : this()
        {
            // The leading block has no bounds checks, so the buffer needs at least 33 bytes plus
            // the user ID length or BitConverter throws. For example, user ID "abc" needs 36 bytes
            // before the optional tail.
            int index = 0;
            int strlen = System.BitConverter.ToInt32(bytes, 0);
            // Marshal.SizeOf of a boxed int gives 4, the width of the length prefix.
            index += System.Runtime.InteropServices.Marshal.SizeOf(m_UserID.Length);
            m_UserID = Encoding.UTF8.GetString(bytes, index, strlen);
            index += strlen;
            m_IsLocked = (m_UserID.Length > 0);

            m_ReadOnly = System.BitConverter.ToBoolean(bytes, index);
            index += 1;

            m_FileSize = System.BitConverter.ToUInt32(bytes, index);
            index += System.Runtime.InteropServices.Marshal.SizeOf(m_FileSize);

            // Only the tick count is stored, so the original Kind is lost and each time is rebuilt
            // as Local.
            m_CreationTime = new DateTime(System.BitConverter.ToInt64(bytes, index), DateTimeKind.Local);
            index += System.Runtime.InteropServices.Marshal.SizeOf(m_CreationTime.Ticks);

            m_LastAccessTime = new DateTime(System.BitConverter.ToInt64(bytes, index), DateTimeKind.Local);
            index += System.Runtime.InteropServices.Marshal.SizeOf(m_LastAccessTime.Ticks);

            m_LastWriteTime = new DateTime(System.BitConverter.ToInt64(bytes, index), DateTimeKind.Local);
            index += System.Runtime.InteropServices.Marshal.SizeOf(m_LastWriteTime.Ticks);

            // Each remaining field is read only while at least one byte is left. At the first
            // missing field the constructor returns, and that field and all later ones keep their
            // constructor defaults, so shorter buffers still decode.
            if (index <= bytes.Length - 1)
            {
                m_Exists = System.BitConverter.ToBoolean(bytes, index);
                index += 1;
            }
            else
            { return; }

            if (index <= bytes.Length - 1)
            {
                m_LockRequest = (LockRequestType)bytes[index];
                index += 1;
            }
            else
            { return; }

            if (index <= bytes.Length - 1)
            {
                m_Error = System.BitConverter.ToBoolean(bytes, index);
                index += 1;
            }
            else
            { return; }

            if (index <= bytes.Length - 1)
            {
                // The guard only confirms that one byte remains, so the 4-byte length and the text
                // after it must be complete or BitConverter or GetString throws.
                strlen = System.BitConverter.ToInt32(bytes, index);
                index += System.Runtime.InteropServices.Marshal.SizeOf(m_Errormsg.Length);
                m_Errormsg = Encoding.UTF8.GetString(bytes, index, strlen);
                index += strlen;
            }
            else
            { return; }

            if (index <= bytes.Length - 1)
            {
                m_LockStatus = (LockStatusType)bytes[index];
                index += 1;
            }
            else
            { return; }
        }
        /// <summary>
        /// The total is 41 fixed bytes plus the UTF-8 byte counts of both strings. For example,
        /// user ID "abc" with an empty error message gives 44.
        /// </summary>
        public uint Sizeof()
        {
            int size = 0;

            size += System.Runtime.InteropServices.Marshal.SizeOf(m_UserID.Length);
            size += Encoding.UTF8.GetByteCount(m_UserID);

            // Read-only flag.
            size += 1;

            size += System.Runtime.InteropServices.Marshal.SizeOf(m_FileSize);

            size += System.Runtime.InteropServices.Marshal.SizeOf(m_CreationTime.Ticks);

            size += System.Runtime.InteropServices.Marshal.SizeOf(m_LastAccessTime.Ticks);

            size += System.Runtime.InteropServices.Marshal.SizeOf(m_LastWriteTime.Ticks);

            // Exists flag, lock request and error flag, one byte each.
            size += 1;

            size += 1;

            size += 1;

            size += System.Runtime.InteropServices.Marshal.SizeOf(m_Errormsg.Length);
            size += Encoding.UTF8.GetByteCount(m_Errormsg);

            // Trailing lock status byte.
            size += 1;

            return (uint)(size);
        }
        public byte[] GetBytes()
        {
            // Sizeof sizes the buffer exactly, so the writes below must match its entries one for
            // one, or CopyTo runs past the end.
            byte[] bytes = new byte[Sizeof()];
            byte[] tmp;
            int index = 0;

            // The prefix is the UTF-8 byte count, not the character count, so text with multi-byte
            // characters reads back with the right length.
            tmp = System.BitConverter.GetBytes(Encoding.UTF8.GetByteCount(m_UserID));
            tmp.CopyTo(bytes, index);
            index += tmp.Length;
            tmp = Encoding.UTF8.GetBytes(m_UserID);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(m_ReadOnly);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(m_FileSize);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(m_CreationTime.Ticks);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(m_LastAccessTime.Ticks);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(m_LastWriteTime.Ticks);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(m_Exists);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            // Enum values are cast straight to one byte, matching the reader's cast back.
            bytes[index] = (byte)m_LockRequest;
            index += 1;

            tmp = System.BitConverter.GetBytes(m_Error);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            tmp = System.BitConverter.GetBytes(Encoding.UTF8.GetByteCount(m_Errormsg));
            tmp.CopyTo(bytes, index);
            index += tmp.Length;
            tmp = Encoding.UTF8.GetBytes(m_Errormsg);
            tmp.CopyTo(bytes, index);
            index += tmp.Length;

            bytes[index] = (byte)m_LockStatus;
            index += 1;

            return bytes;
        }
    }
}
