/*
 * Carries the details of one repository access as event data: the access type, document type,
 * producer id, an active flag and the current status. The constructor starts the status at
 * BeforeAccess and fixes the active flag. Every other value stays writable, so the status can be
 * advanced and a Document attached after the args are created.
 */
using System;

namespace CalleRia.EgdConfig {
    public class RepositoryAccessEventArgs : EventArgs {
        private AccessType m_AccessType;
        private AccessStatus m_AccessStatus;
        private EgdCfgClientLibrary.EgdConfigDocType m_DocType;
        private UInt32 m_ProducerId;
        private bool m_Active;
        private IStandardEgdXmlDocument m_Document;
        private bool m_EntireDevice;

        /// <summary>
        /// Uses the DocType setter rather than the field, so passing Unknown here also sets
        /// EntireDevice to true.
        /// </summary>
        public RepositoryAccessEventArgs(AccessType accessType,
                                                    EgdCfgClientLibrary.EgdConfigDocType docType, UInt32 producerId, bool active) {
            AccessType = accessType;
            AccessStatus = AccessStatus.BeforeAccess;
            DocType = docType;
            ProducerId = producerId;
            // Active has no setter, so this is the only place it is ever assigned.
            m_Active = active;
        }

        public AccessType AccessType {
            get {
                return (m_AccessType);
            }
            set {
                m_AccessType = value;
            }
        }
        public AccessStatus AccessStatus {
            get {
                return (m_AccessStatus);
            }
            set {
                m_AccessStatus = value;
            }
        }
        public EgdCfgClientLibrary.EgdConfigDocType DocType {
            get {
                return (m_DocType);
            }
            set {
                m_DocType = value;
                // Setting the Unknown type (a whole-device request) forces EntireDevice to true, but any other type
                // leaves it as it was, so a flag set earlier stays set after the type changes.
                if (m_DocType == EgdCfgClientLibrary.EgdConfigDocType.Unknown)
                    EntireDevice = true;
            }
        }
        public bool EntireDevice {
            get {
                return m_EntireDevice;
            }
            set {
                m_EntireDevice = value;
            }
        }
        public UInt32 ProducerId {
            get {
                return (m_ProducerId);
            }
            set {
                m_ProducerId = value;
            }
        }
        public bool Active {
            get {
                return (m_Active);
            }
        }
        /// <summary>
        /// The constructor does not set this, so it stays null until it is assigned.
        /// </summary>
        public IStandardEgdXmlDocument Document {
            get {
                return m_Document;
            }
            set {
                m_Document = value;
            }
        }
    }
}
