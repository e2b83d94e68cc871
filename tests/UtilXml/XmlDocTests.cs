using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

namespace Tests.UtilXml
{
    public enum Kind { Plain, Fancy }

    /// <summary>A child written through IXmlAble, the way the EGD documents write theirs.</summary>
    public class Item : IXmlAble
    {
        public int Id;
        public string Label;
        public Color Shade;
        public DateTime When;
        public Kind Kind;

        public object ImportXml(IXmlTextReaderEx reader)
        {
            Id = reader.AttrToInt32("Id");
            if (reader.HasAttribute("Label"))
                Label = reader.AttrToString();
            Shade = reader.AttrToColor("Shade");
            When = reader.AttrToDateTime("When");
            Kind = (Kind)reader.AttrToObj("Kind", typeof(Kind));
            return this;
        }

        public void ExportXml(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Id", Id);
            writer.WriteAttr("Label", Label);
            writer.WriteAttr("Shade", Shade);
            writer.WriteAttr("When", When);
            writer.WriteAttr("Kind", Kind);
        }
    }

    /// <summary>
    /// A root through IXmlSerialize; its last child keeps raw inner XML as EgdCoeConfigExtension
    /// does (ReadInnerXml, BlankNameSpace, NextChildDepthSkip).
    /// </summary>
    public class Doc : IXmlSerialize
    {
        static Doc()
        {
            XmlReflectionUty.RegisterXmlRootElementType(typeof(Doc), "TestDoc");
        }

        public string Name;
        public double Ratio;
        public List<Item> Items = new List<Item>();
        public string Extension;

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            Name = reader.AttrToString("Name");
            Ratio = reader.AttrToDouble("Ratio");
        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == "Item")
                Items.Add((Item)reader.Import(new Item()));
            else if (reader.Name == "Ext")
            {
                ((QuataTro.Util.XmlTextReader)reader).BlankNameSpace = true;
                int depth = reader.Depth;
                Extension = reader.ReadInnerXml();
                ((QuataTro.Util.XmlTextReader)reader).BlankNameSpace = false;
                if (reader.Depth < depth)
                    reader.NextChildDepthSkip(depth - reader.Depth);
            }
            else
                return false;
            return true;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", Name);
            writer.WriteAttr("Ratio", Ratio);
            writer.WriteAttr("xmlns", "http://example.test/doc");
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            foreach (Item item in Items)
                writer.Export(item, "Item");
            writer.WriteStartElement("Ext");
            writer.WriteRaw(Extension);
            writer.WriteEndElement();
        }
    }

    /// <summary>Marked only: written and read by reflection (XmlWriteUty/XmlReadUty).</summary>
    public class Plain : QuataTro.Automation.IXmlSerializable
    {
        public int A;
        private string m_B;
        public int[] Values;
        public Kind K;
        public string Auto { get; set; }
        [NonSerialized] public int Skipped;

        public string B { get { return m_B; } set { m_B = value; } }
    }

    public class XmlDocTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "UtilXml" + Guid.NewGuid().ToString("N"));

        public XmlDocTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        static Doc MakeDoc()
        {
            Doc doc = new Doc { Name = "Unit 1", Ratio = 0.1, Extension = "<Info Level=\"3\" /><More />" };
            doc.Items.Add(new Item { Id = 7, Label = "a<b", Shade = Color.FromArgb(128, 1, 2, 3), When = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc), Kind = Kind.Fancy });
            doc.Items.Add(new Item { Id = -1, Shade = Color.Red, When = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc) });
            return doc;
        }

        [Theory]
        [InlineData(XmlOptions.None)]
        [InlineData(XmlOptions.ExpandedFormatting)]
        [InlineData(XmlOptions.CompactCommaSeparatedFormatting)]
        public void DocumentWrittenToFileReadsBack(XmlOptions options)
        {
            string path = Path.Combine(m_Dir, "doc.xml");
            XmlDocWriter.WriteToFile(MakeDoc(), path, options);
            string text = File.ReadAllText(path);
            Assert.Equal(options == XmlOptions.ExpandedFormatting, text.Contains("\n  Ratio="));
            Assert.Equal(options == XmlOptions.CompactCommaSeparatedFormatting, !text.Contains("\n"));

            // No object given: the registered root element name picks the class.
            Doc back = Assert.IsType<Doc>(XmlDocReader.ReadFile(path));
            Assert.Equal("Unit 1", back.Name);
            Assert.Equal(0.1, back.Ratio);
            Assert.Equal("<Info Level=\"3\" /><More />", back.Extension);
            Assert.Equal(2, back.Items.Count);
            Item first = back.Items[0];
            Assert.Equal(7, first.Id);
            Assert.Equal("a<b", first.Label);
            Assert.Equal(Color.FromArgb(128, 1, 2, 3).ToArgb(), first.Shade.ToArgb());
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc), first.When);
            Assert.Equal(Kind.Fancy, first.Kind);
            Assert.Null(back.Items[1].Label);
            Assert.Equal(Color.Red, back.Items[1].Shade);
        }

        [Fact]
        public void FragmentAndByteArrayRoundTrip()
        {
            string fragment = XmlDocWriter.WriteToString(MakeDoc(), null, false);
            Assert.StartsWith("<TestDoc ", fragment);
            Doc into = new Doc();
            Assert.Same(into, XmlDocReader.ReadString(fragment, null, into));
            Assert.Equal(2, into.Items.Count);

            Doc fromBytes = Assert.IsType<Doc>(XmlDocReader.ReadByteArray(XmlDocWriter.WriteToByteArray(MakeDoc(), System.Text.Encoding.UTF8)));
            Assert.Equal("<Info Level=\"3\" /><More />", fromBytes.Extension);
        }

        [Fact]
        public void PlainObjectRoundTripsByReflection()
        {
            Plain plain = new Plain { A = 5, B = "bee", Values = new[] { 1, 2, 3 }, K = Kind.Fancy, Auto = "auto", Skipped = 9 };
            string xml = XmlDocWriter.WriteToString(plain);
            Plain back = (Plain)XmlDocReader.ReadString(xml, null, new Plain());
            Assert.Equal(5, back.A);
            Assert.Equal("bee", back.B);
            Assert.Equal(new[] { 1, 2, 3 }, back.Values);
            Assert.Equal(Kind.Fancy, back.K);
            Assert.Equal("auto", back.Auto);
            Assert.Equal(0, back.Skipped);
        }

        [Fact]
        public void CryptStringRoundTrips()
        {
            const string xml = "<Users><User Name=\"admin\" /></Users>";
            string salted1 = XmlDocWriter.CryptString(xml, true);
            string salted2 = XmlDocWriter.CryptString(xml, true);
            Assert.NotEqual(salted1, salted2);
            Assert.Equal(xml, XmlDocWriter.DecryptString(salted1, true));
            Assert.Equal(xml, XmlDocWriter.DecryptString(salted2, true));

            string plain = XmlDocWriter.CryptString(xml, false);
            Assert.Equal(plain, XmlDocWriter.CryptString(xml, false));
            Assert.DoesNotContain("admin", plain);
            Assert.Equal(xml, XmlDocWriter.DecryptString(plain, false));
        }

        [Fact]
        public void EncryptedExportImportsBack()
        {
            StringWriter sw = new StringWriter();
            using (QuataTro.Util.XmlTextWriter writer = QuataTro.Util.XmlTextWriter.Create(sw))
                writer.Export(new Item { Id = 42, Label = "secret" }, "Item", true);
            Assert.DoesNotContain("secret", sw.ToString());

            QuataTro.Util.XmlTextReader reader = new QuataTro.Util.XmlTextReader(new StringReader(sw.ToString()));
            reader.MoveToContent();
            Assert.True(reader.IsEncrypted);
            Item item = (Item)reader.Import(new Item());
            Assert.Equal(42, item.Id);
            Assert.Equal("secret", item.Label);
        }

        [Fact]
        public void MalformedDocumentThrowsXmlParseException()
        {
            XmlParseException ex = Assert.ThrowsAny<XmlParseException>(
                () => XmlDocReader.ReadString("<TestDoc Ratio=\"1\">\n<Ext>\n</TestDoc>", null, new Doc()));
            Assert.IsType<System.Xml.XmlException>(ex.InnerException);
            Assert.Equal(3, ex.LineNumber);

            // A required attribute that is missing, and a root element of no known class.
            Assert.ThrowsAny<XmlParseException>(() => XmlDocReader.ReadString("<TestDoc Name=\"x\" />", null, new Doc()));
            Assert.ThrowsAny<XmlParseException>(() => XmlDocReader.ReadString("<NoSuchRoot />", null, null));
        }

        [Fact]
        public void UnrecognizedElementIsReportedAndSkipped()
        {
            const string xml = "<TestDoc Ratio=\"1\"><Odd><Item Id=\"9\" /></Odd><Item Id=\"2\" Shade=\"Blue\" When=\"2001-01-01T00:00:00Z\" Kind=\"Plain\" /><Ext /></TestDoc>";
            Assert.ThrowsAny<XmlParseException>(() => XmlDocReader.ReadString(xml, null, new Doc()));

            List<IXmlReaderEventArgs> events = new List<IXmlReaderEventArgs>();
            Doc doc = (Doc)XmlDocReader.ReadString(xml, (s, e) => { events.Add(e); e.IsError = false; }, new Doc());
            IXmlReaderEventArgs ev = Assert.Single(events);
            Assert.Equal(XmlEventReason.UnrecognizedElement, ev.Reason);
            Assert.Equal(2, Assert.Single(doc.Items).Id);
        }
    }
}
