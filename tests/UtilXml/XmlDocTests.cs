/*
 * Checks that a class marked with the library's serialization interface round-trips through
 * XmlDocWriter and XmlDocReader by reflection, covering fields, properties, enums, arrays, nested
 * objects and mixed-type lists. Malformed XML must be reported as XmlParseException. A second test
 * round-trips text through CryptString and DecryptString with both flag values.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

namespace Tests.UtilXml
{
    public enum Kind { Plain, Fancy }

    /// <summary>A plain object nested in a member of another.</summary>
    public class Motor
    {
        public int Rpm;
    }

    /// <summary>Marked only: written and read by reflection (XmlWriteUty/XmlReadUty).</summary>
    public class Plain : QuataTro.Automation.IXmlSerializable
    {
        public int A;
        /// <summary>
        /// This field is reachable only through B, so the round trip checks that property values
        /// are written and read.
        /// </summary>
        private string m_B;
        public int[] Values;
        public Kind K;
        public Motor Motor;
        public string Auto { get; set; }
        public Motor Spare { get; set; }
        public System.Collections.ArrayList Parts;
        public Motor[] Fleet;
        /// <summary>
        /// Skipped is set to 9 before writing but must read back as 0, so NonSerialized members are
        /// left out of the XML.
        /// </summary>
        [NonSerialized] public int Skipped;

        public string B { get { return m_B; } set { m_B = value; } }
    }

    public class XmlDocTests
    {
        [Fact]
        public void PlainObjectRoundTripsByReflection()
        {
            Plain plain = new Plain { A = 5, B = "bee", Values = new[] { 1, 2, 3 }, K = Kind.Fancy, Motor = new Motor { Rpm = 1500 }, Auto = "auto", Skipped = 9,
                Spare = new Motor { Rpm = 900 }, Parts = new System.Collections.ArrayList { new Motor { Rpm = 7 }, new Plain { A = 3 } }, Fleet = new[] { new Motor { Rpm = 11 } } };
            string xml = XmlDocWriter.WriteToString(plain);
            // An existing instance is passed in and filled from the XML.
            Plain back = (Plain)XmlDocReader.ReadString(xml, null, new Plain());
            Assert.Equal(5, back.A);
            Assert.Equal("bee", back.B);
            Assert.Equal(new[] { 1, 2, 3 }, back.Values);
            Assert.Equal(Kind.Fancy, back.K);
            Assert.Equal(1500, back.Motor.Rpm);
            Assert.Equal("auto", back.Auto);
            Assert.Equal(900, back.Spare.Rpm);
            Assert.Equal(7, ((Motor)back.Parts[0]).Rpm);
            Assert.Equal(3, ((Plain)back.Parts[1]).A);
            Assert.Equal(11, back.Fleet[0].Rpm);
            Assert.Equal(0, back.Skipped);

            // Replacing the self-closing element with a lone opening tag makes the XML malformed,
            // and the resulting XmlException becomes the inner exception.
            XmlParseException ex = Assert.ThrowsAny<XmlParseException>(() => XmlDocReader.ReadString(xml.Replace("<Motor Rpm=\"1500\" />", "<Motor>"), null, new Plain()));
            Assert.IsType<System.Xml.XmlException>(ex.InnerException);
        }

        [Fact]
        public void CryptedTextRoundTrips()
        {
            // The non-ASCII characters check that encryption and decryption preserve the full
            // text.
            string text = "<User Name=\"Jürgen Müller\" />";
            Assert.Equal(text, XmlDocWriter.DecryptString(XmlDocWriter.CryptString(text, false), false));
            Assert.Equal(text, XmlDocWriter.DecryptString(XmlDocWriter.CryptString(text, true), true));
        }
    }
}
