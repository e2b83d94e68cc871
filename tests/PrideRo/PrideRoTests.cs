/*
 * Checks the SCL/ICD file comparer on two small documents written to a temporary folder.
 * Preferences flags choose among three sections: the public one (IEDs, services, logical nodes and
 * their values), the private Modbus rows named through an optional id-to-name map, and the data
 * type templates. Each FileDiff call refills the comparer's added, dels and diffs lists, which the
 * tests read afterwards. The options dialog is shown to check its text boxes. The error paths run
 * with a timer that closes the message boxes FileDiff opens and records their text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrideRo;
using Xunit;

namespace Tests.PrideRo
{
    public class PrideRoTests : IDisposable
    {
        /// <summary>
        /// Compared with Scl2: GOOSE max 4 against 8, Mod stVal on against off, and a PTOC node
        /// only here. Modbus row 100 has value 5 against 7, row 300 is only here, and the PTOC_T
        /// template is only here. The Mod DO type is INC_1 against INC_2.
        /// </summary>
        const string Scl1 = @"<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"">
  <IED name=""IED1"" desc=""UR"" type=""T60"" manufacturer=""M"">
    <Services><GOOSE max=""4""/></Services>
    <AccessPoint name=""AP1""><Server><LDevice inst=""LD1"">
      <LN0 lnType=""LLN0_T"" lnClass=""LLN0"" inst=""""><DOI name=""Mod""><DAI name=""stVal""><Val>on</Val></DAI></DOI></LN0>
      <LN lnType=""PTOC_T"" lnClass=""PTOC"" inst=""1"" prefix=""P""/>
    </LDevice></Server></AccessPoint>
    <Private type=""UR-Modbus"">
100,1,2,3,5
300,1,1,1,4
</Private>
  </IED>
  <DataTypeTemplates>
    <LNodeType id=""LLN0_T"" lnClass=""LLN0""><DO name=""Mod"" type=""INC_1""/></LNodeType>
    <LNodeType id=""PTOC_T"" lnClass=""PTOC""><DO name=""Op"" type=""ACT_1""/></LNodeType>
  </DataTypeTemplates>
</SCL>";

        /// <summary>
        /// Private rows are five comma-separated numbers.
        /// PrivateSectionComparesModbusSettingsNamedFromTheMap shows them read as Modbus address,
        /// group, module, item and value, so 200,1,1,1,9 becomes Group=1; Module=1; Item=1;
        /// Value=9.
        /// </summary>
        const string Scl2 = @"<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"">
  <IED name=""IED1"" desc=""UR"" type=""T60"" manufacturer=""M"">
    <Services><GOOSE max=""8""/></Services>
    <AccessPoint name=""AP1""><Server><LDevice inst=""LD1"">
      <LN0 lnType=""LLN0_T"" lnClass=""LLN0"" inst=""""><DOI name=""Mod""><DAI name=""stVal""><Val>off</Val></DAI></DOI></LN0>
    </LDevice></Server></AccessPoint>
    <Private type=""UR-Modbus"">
100,1,2,3,7
200,1,1,1,9
</Private>
  </IED>
  <IED name=""IED2"" desc=""other"" type=""X"" manufacturer=""M""/>
  <DataTypeTemplates>
    <LNodeType id=""LLN0_T"" lnClass=""LLN0""><DO name=""Mod"" type=""INC_2""/></LNodeType>
  </DataTypeTemplates>
</SCL>";

        readonly string dir = Path.Combine(Path.GetTempPath(), "prideRo-" + Guid.NewGuid().ToString("N"));
        readonly string file1, file2;

        public PrideRoTests()
        {
            Directory.CreateDirectory(dir);
            file1 = Path.Combine(dir, "one.icd");
            file2 = Path.Combine(dir, "two.icd");
            File.WriteAllText(file1, Scl1);
            File.WriteAllText(file2, Scl2);
        }

        public void Dispose() { Directory.Delete(dir, true); }

        static Preferences Prefs(bool pub, bool priv, bool templates, bool urOnly = false)
        {
            // bpublic, bprivate and btemplates pick the sections compared. buronly drops IEDs
            // whose desc is not UR.
            return new Preferences { bpublic = pub, bprivate = priv, btemplates = templates, buronly = urOnly };
        }

        [Fact]
        public void PublicSectionListsOneSidedAndChangedElements()
        {
            var cmp = new icdFileComparer();
            Assert.True(cmp.FileDiff(file1, file2, Prefs(true, false, false), null));
            // Elements only in the second file go to added, those only in the first go to dels,
            // and changed values go to diffs with each side's text.
            Assert.Contains(cmp.added, r => r.details.Contains("name=\"IED2\""));
            Assert.Contains(cmp.dels, r => r.details.StartsWith("Logical Node \"LN\"") && r.details.Contains("lnClass=\"PTOC\""));
            Assert.Contains(cmp.diffs, r => r.Lvaluesandattributes1.Contains("on") && r.Lvaluesandattributes2.Contains("off"));
            // Changed attributes are rendered with a leading space, as in max="4".
            Assert.Contains(cmp.diffs, r => r.Lvaluesandattributes1 == " max=\"4\"" && r.Lvaluesandattributes2 == " max=\"8\"");
            // With the private and template flags off, no entries from those sections appear.
            Assert.DoesNotContain(cmp.dels.Concat(cmp.added), r => r.details.Contains("Private") || r.details.StartsWith("Template"));

            // UR only: IED2's desc is not "UR", so it is no longer reported; IED1's changed service still is.
            Assert.True(cmp.FileDiff(file1, file2, Prefs(true, false, false, true), null));
            Assert.DoesNotContain(cmp.added, r => r.details.Contains("IED2"));
            Assert.Contains(cmp.diffs, r => r.Lvaluesandattributes1 == " max=\"4\"" && r.Lvaluesandattributes2 == " max=\"8\"");

            // A child with sub-elements on one side only, or on one side at all, is a difference too.
            string withQ = Path.Combine(dir, "q.icd"), emptyQ = Path.Combine(dir, "emptyq.icd");
            // withQ gives the new DAI a Val child and emptyQ gives it none. The three pairs then
            // cover sub-elements on one side only, and the q element on the left only and on the
            // right only, against file1.
            File.WriteAllText(withQ, Scl1.Replace("</DAI></DOI>", "</DAI><DAI name=\"q\"><Val/></DAI></DOI>"));
            File.WriteAllText(emptyQ, Scl1.Replace("</DAI></DOI>", "</DAI><DAI name=\"q\"/></DOI>"));
            foreach (string[] pair in new[] { new[] { withQ, emptyQ }, new[] { withQ, file1 }, new[] { file1, withQ } })
            {
                Assert.True(cmp.FileDiff(pair[0], pair[1], Prefs(true, false, false), null));
                Assert.Contains(cmp.diffs, r => (r.Lvaluesandattributes1 + r.Lvaluesandattributes2).Contains("name=\"q\""));
            }
        }

        [Fact]
        public void PrivateSectionComparesModbusSettingsNamedFromTheMap()
        {
            var cmp = new icdFileComparer();
            // Only address 200 is mapped, so its added row is named Breaker Delay, while rows 300
            // and 100 fall back to Modbus= with the address.
            var map = new Dictionary<uint, string> { { 200, "Breaker Delay" } };
            Assert.True(cmp.FileDiff(file1, file2, Prefs(false, true, false), map));
            Assert.Equal("Private:  Name=Breaker Delay; Group=1; Module=1; Item=1; Value=9;", Assert.Single(cmp.added).details);
            Assert.Equal("Private:  Modbus=300; Group=1; Module=1; Item=1; Value=4;", Assert.Single(cmp.dels).details);
            var diff = Assert.Single(cmp.diffs);
            // For a changed row, the address goes in the IED field and each side's value goes in
            // as value="…".
            Assert.Equal("Private:  Modbus=100", diff.IED);
            Assert.Equal("value=\"5\"", diff.Lvaluesandattributes1);
            Assert.Equal("value=\"7\"", diff.Lvaluesandattributes2);
        }

        [Fact]
        public void TemplatesAddedDeletedAndChanged()
        {
            var cmp = new icdFileComparer();
            Assert.True(cmp.FileDiff(file1, file2, Prefs(false, false, true), null));
            // PTOC_T exists only in Scl1, and Scl2 has no template that Scl1 lacks, so added holds
            // no template entry.
            Assert.Contains(cmp.dels, r => r.details == "Template LNodeType id=\"PTOC_T\" lnClass=\"PTOC\"");
            Assert.Empty(cmp.added.Where(r => r.details.StartsWith("Template")));
            Assert.Contains(cmp.diffs, r => r.Lvaluesandattributes1 == " type=\"INC_1\"" && r.Lvaluesandattributes2 == " type=\"INC_2\"");
        }

        [Fact]
        public void OptionsDialogShowsAndHandsBackThePaths()
        {
            using (var form = new FormOptions())
            {
                form.logfilepathname = "/var/log/pr";
                form.modbusmappingfile = "/data/map.csv";
                form.urdatadefinitionfile = "/data/ur.cdd";
                form.Show();
                // DoEvents processes the messages pending after Show before the text boxes are
                // read.
                Application.DoEvents();
                Assert.Equal("/var/log/pr", form.Controls.Find("textBoxLogFile", true).Single().Text);
                Assert.Equal("/data/map.csv", form.Controls.Find("textBoxModbusMappingFile", true).Single().Text);
                Assert.Equal("/data/ur.cdd", form.Controls.Find("textBoxURDataDefinitionFile", true).Single().Text);
                form.Close();
                // The property still holds the path after the form is closed.
                Assert.Equal("/data/map.csv", form.modbusmappingfile);
            }
        }

        [Fact]
        public void ErrorPathsReturnFalseAndShowTheMessage()
        {
            var cmp = new icdFileComparer();
            // An empty path returns false without blocking on a message box, because the timer
            // that closes those boxes only starts afterwards.
            Assert.False(cmp.FileDiff("", file2, Prefs(true, true, true), null));

            // MessageBox.Show blocks the test thread inside its own message loop. That loop still
            // fires this Forms timer, so every 200 ms CloseMessageBoxes records and closes the
            // box.
            closer.Tick += CloseMessageBoxes;
            closer.Start();
            string notXml = Path.Combine(dir, "bad.cid");
            File.WriteAllText(notXml, "this is not xml");
            Assert.False(cmp.FileDiff(notXml, file2, Prefs(true, true, true), null));
            Assert.Contains(notXml + " is not a valid XML (cid) file", lastMessage);

            // Cleared so the next assertion sees only the message from the missing-file call.
            lastMessage = null;
            Assert.False(cmp.FileDiff(file1, Path.Combine(dir, "missing.icd"), Prefs(true, true, true), null));
            Assert.Contains("missing.icd (icd) could not be read", lastMessage);
            closer.Stop();
        }

        string lastMessage;
        /// <summary>
        /// A System.Windows.Forms.Timer, so Tick runs on the UI thread, including inside a modal
        /// message loop.
        /// </summary>
        readonly Timer closer = new Timer { Interval = 200 };

        void CloseMessageBoxes(object sender, EventArgs e)
        {
            // ToList copies OpenForms first, because closing a form changes that collection while
            // the loop runs.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                // The message text lives in a private string field of the message box form.
                foreach (var field in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    // Only strings containing the temporary folder's path are kept, which picks
                    // the message out from the form's other string fields.
                    if (field.FieldType == typeof(string) && field.GetValue(f) is string s && s.Contains(dir))
                    {
                        lastMessage = s;
                    }
                }
                // Every open form is closed, not only message boxes.
                f.Close();
            }
        }

    }
}
