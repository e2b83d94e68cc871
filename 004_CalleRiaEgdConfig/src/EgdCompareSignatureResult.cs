/*
 * Plain data carrier for the ICompareSignatureResult interface: a producer ID and exchange ID set
 * by the constructor, plus two increment flags; every property has a public setter, so all four
 * can change later.
 */
using EgdCfgClientLibrary;


namespace CalleRia.EgdConfig {
    public class EgdCompareSignatureResult : ICompareSignatureResult {
        /// <summary>
        /// The increment flags are not set here, so both start false.
        /// </summary>
        public EgdCompareSignatureResult(uint producerId, uint exchangeId) {
            m_ProducerId = producerId;
            m_ExchangeId = exchangeId;
        }

        private uint m_ProducerId;
        public uint ProducerId {
            get { return m_ProducerId; }
            set { m_ProducerId = value; }
        }

        private uint m_ExchangeId;
        public uint ExchangeId {
            get { return m_ExchangeId; }
            set { m_ExchangeId = value; }
        }

        private bool m_IncrementMajor;
        public bool IncrementMajor {
            get { return m_IncrementMajor; }
            set { m_IncrementMajor = value; }
        }

        private bool m_IncrementMinor;
        public bool IncrementMinor {
            get { return m_IncrementMinor; }
            set { m_IncrementMinor = value; }
        }
    }
}
