/*
 * xUnit facts that pin down how the QuataTro.Automation helpers behave. They cover DataType
 * parsing and conversion, the GEException argument checks and message formatting, and ObjectCopier
 * reading and writing values in byte buffers. They also cover DateTimeEx time text, Locator
 * parsing with SearchResults matching and de-duplication, Scripter compiling and running a script,
 * and PropertyModifiableInfo.CheckModify. The nested EchoScripter and Owner classes supply the
 * smallest overrides those facts need.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using QuataTro.Automation;
using Xunit;

namespace Tests.Automation
{
    public class AutomationTests
    {
        // A1
        [Fact]
        public void DataType_ParsesTypeNamesAndConvertsValues()
        {
            DataType dt = DataType.Parse("dint");
            Assert.Equal(DataType.Types.DINT, dt.TypeEnum);
            Assert.Equal(typeof(int), dt.ConvertToSystemType());
            // For DINT, "42.00" parses to the int 42, so decimal text with a zero fraction is
            // accepted for an integer type.
            Assert.Equal(42, dt.ParseInvariantValue("42.00"));
            // Three DINTs take 96 bits, that is 32 bits times the count of 3.
            Assert.Equal(96, DataType.BitLength(dt, 3));
            // ConvertFromSystemType changes dt in place. Afterwards the same object reads as TIME,
            // and its maximum is the tick count of TimeSpan.MaxValue.
            dt.ConvertFromSystemType(typeof(TimeSpan));
            Assert.Equal("TIME", (string)dt);
            Assert.Equal(TimeSpan.MaxValue.Ticks, dt.MaxValueAsDouble);
        }

        [Fact]
        public void DataType_UnknownNameAndBoolText()
        {
            // Converting an unknown name implicitly gives UNDEFINED, while DataType.Parse on the
            // same text throws ArgumentException. Code that builds a DataType from user text must
            // pick between the two.
            DataType undefined = "NOTATYPE";
            Assert.Equal(DataType.Types.UNDEFINED, undefined.TypeEnum);
            Assert.Throws<ArgumentException>(() => DataType.Parse("NOTATYPE"));

            DataType b = DataType.Types.BOOL;
            // BOOL accepts "Yes" and "0", but "2" is rejected with a GEException instead of being
            // read as true.
            Assert.Equal(true, b.ParseInvariantValue("Yes"));
            Assert.Equal(false, b.ParseInvariantValue("0"));
            GEException ex = Assert.Throws<GEException>(() => b.ParseInvariantValue("2"));
            Assert.Equal("Value is out of boolean range", ex.Message);
            Assert.Throws<GEException>(() => undefined.ParseInvariantValue("1"));
        }

        // A2
        [Fact]
        public void ArgumentChecks_TakeTheirMessagesFromCommonExceptionResources()
        {
            // The thrown TalbeDex puts the argument name into the ArgumentNull resource text, and
            // that resource stays readable as ExceptionBaseText.
            TalbeDex ex = Assert.Throws<TalbeDex>(() => GEException.CheckForNullArgument(null, "reader"));
            Assert.Equal("Argument \"reader\" must not be null.", ex.Message);
            Assert.Equal(CommonExceptionResources.ArgumentNull, ex.ExceptionBaseText);

            ex = Assert.Throws<TalbeDex>(() => GEException.CheckForNullOrEmptyArgument("", "name"));
            Assert.Equal("Value cannot be empty.", ex.Message);
        }

        [Fact]
        public void GEException_FormatsItsArgumentsAndSurvivesABadFormat()
        {
            GEException ok = new GEException(CommonExceptionResources.InvalidFileRevision, "CFG", 1, 3);
            Assert.Equal("Invalid \"CFG\" file revision number. Minimum accepted revision is \"1\" and maximum accepted revision is \"3\"", ok.Message);

            // One argument for two placeholders makes formatting fail. The constructor does not
            // throw: it puts a fixed message in its place and keeps the raw format as
            // ExceptionBaseText.
            GEException bad = new GEException("{0} {1}", "only one");
            Assert.Equal("Exception message formatting failed.", bad.Message);
            Assert.Equal("{0} {1}", bad.ExceptionBaseText);
        }

        // A3
        [Fact]
        public void TimeSpec_CarriesADateTimeThroughObjectCopier()
        {
            DateTime utc = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc).AddTicks(1234567);
            DataType dt = DataType.Types.DT;
            // Two leading bytes come before the value, so offset 2 plus TimeSpec.NumBytes fills
            // the buffer exactly. The round trip must return the same instant, including the
            // sub-second ticks added above.
            byte[] buf = new byte[2 + TimeSpec.NumBytes];
            Assert.True(QuataTro.Util.ObjectCopier.SetVarValue(buf, buf.Length, 2, dt, 1, 0, utc));
            object back = null;
            QuataTro.Util.ObjectCopier.GetVarValue(buf, buf.Length, 2, dt, 1, 0, ref back);
            Assert.Equal(utc, back);
        }

        [Fact]
        public void ObjectCopier_ReadsPackedBoolsAndStopsAtTheBufferEnd()
        {
            object bits = null;
            // Sixteen BOOLs are packed in two bytes; 0x80 in the second byte must come back as
            // element 15.
            QuataTro.Util.ObjectCopier.GetVarValue(new byte[] { 0x00, 0x80 }, 2, 0, DataType.Types.BOOL, 16, 0, ref bits);
            Assert.True(((bool[])bits)[15]);

            // A DINT at offset 2 of a 4-byte buffer does not fit.
            object v = null;
            // Offset 2 plus a four-byte DINT needs six bytes but only four are given, so
            // GetVarValue returns null instead of reading past the end.
            Assert.Null(QuataTro.Util.ObjectCopier.GetVarValue(new byte[4], 4, 2, DataType.Types.DINT, 1, 0, ref v));
        }

        [Fact]
        public void DateTimeEx_ShowsEarlyTimesAsElapsedSinceTheMinimumTime()
        {
            // 90061 seconds is 86400 + 3600 + 60 + 1, so it shows as "001 01:01:01". The 500000000
            // ns become ".50" at two decimals.
            Assert.Equal("001 01:01:01.50", DateTimeEx.FormatTime(new TimeSpec(90061, 500000000), TimeSpan.Zero, 2, true));
            Assert.Equal("001 01:01:01", DateTimeEx.FormatTime(new TimeType(90061u), TimeSpan.Zero, true));
            // 0.996 s rounded to two decimals carries into the seconds, giving 01:01:02.00.
            Assert.Equal("001 01:01:02.00", DateTimeEx.FormatTime(new TimeSpec(90061, 996000000), TimeSpan.Zero, 2, true));
        }

        // A4
        [Fact]
        public void Locator_ParsesAndSearchResultsKeepEachHitOnce()
        {
            // The test expects Count 2 for the two parts split at "|", and the bracketed "7" as
            // the Hint. It also expects FullName to join the names that follow the colons.
            Locator loc = new Locator("mescon.mcap:MotorContol|setaccel:StepsPerTenMs(7)");
            Assert.Equal(2, loc.Count);
            Assert.Equal("7", loc.Hint);
            Assert.Equal("StepsPerTenMs", loc.TargetName);
            Assert.Equal("MotorContol.StepsPerTenMs", loc.FullName);

            SearchResults results = new SearchResults();
            List<Locator> reported = new List<Locator>();
            results.AddEvent += (sender, e) => reported.Add(e.Location);
            // The second locator differs only in letter case and the missing hint, yet one entry
            // remains, Add returns 0 both times, and AddEvent fires once with the first locator.
            Assert.Equal(0, results.Add(loc));
            Assert.Equal(0, results.Add(new Locator("MESCON.MCAP:motorcontol|SETACCEL:stepspertenms")));
            Assert.Single(results);
            Assert.Same(loc, Assert.Single(reported));
            Assert.Equal(1, results.FoundItemCount);
        }

        [Fact]
        public void SearchAndReplace_Modes()
        {
            // In whole-word mode "cat" matches only the separate word "Cat". Adding MatchCase
            // makes the same search fail.
            Assert.True(SearchResults.SearchString("cat", "concat Cat", HowToSearch.MatchWholeWord, 0));
            Assert.False(SearchResults.SearchString("cat", "concat", HowToSearch.MatchWholeWord, 0));
            Assert.False(SearchResults.SearchString("cat", "concat Cat", HowToSearch.MatchWholeWord, SearchOptions.MatchCase));
            // * spans any run of characters and ? spans one; the pattern must cover the whole
            // text, so "ab" against "abXab" fails.
            Assert.True(SearchResults.SearchString("mo*sp?ed", "MotorSpeed", HowToSearch.Wildcards, 0));
            Assert.False(SearchResults.SearchString("ab", "abXab", HowToSearch.Wildcards, 0));
            Assert.True(SearchResults.SearchString(@"^m\d+$", "M12", HowToSearch.RegExp, 0));

            string modified;
            // Whole-word replace changes the lone "a" and leaves the "a" inside "ab" alone.
            Assert.True(SearchResults.ReplaceString("ab a", out modified, "a", "x", HowToSearch.MatchWholeWord, 0));
            Assert.Equal("ab x", modified);
            Assert.True(SearchResults.ReplaceString("MotorSpeed", out modified, "Motor", "Axis", HowToSearch.BeginsWith, 0));
            Assert.Equal("AxisSpeed", modified);

            bool cancelled = true;
            // With the cancel flag already set on entry, the search throws at once with the
            // SearchCancelled message.
            GEException ex = Assert.Throws<GEException>(() => SearchResultsEx.SearchString("a", "a", HowToSearch.Anywhere, 0, ref cancelled));
            Assert.Equal(CommonExceptionResources.SearchCancelled, ex.Message);
        }

        // A5
        class EchoScripter : Scripter
        {
            public string Line = "hello from script";
            public override void Body(StringBuilder sb)
            {
                // Line is pasted into a string literal without escaping, and the compile-error
                // fact uses this to inject an undefined name into the script.
                sb.Append("var sw = new StreamWriter(stdout); sw.Write(\"" + Line + "\");");
            }
            public string Output()
            {
                return new StreamReader(m_Stdout).ReadToEnd();
            }
        }

        [Fact]
        public void Scripter_CompilesAndRunsAConsoleScript()
        {
            using (EchoScripter s = new EchoScripter())
            {
                // CompileLog is passed as the assertion message, so a failed build shows the
                // compiler output.
                Assert.True(s.BuildConsoleApp(), s.CompileLog);
                Assert.Equal(0, s.Execute());
                Assert.Equal("hello from script", s.Output());
            }
        }

        [Fact]
        public void Scripter_ReportsCompileErrorsAndRefusesToRun()
        {
            using (EchoScripter s = new EchoScripter { Line = "\" + undefinedName + \"" })
            {
                // After a failed build the log names the undefined identifier, and Execute throws
                // GEException instead of running.
                Assert.False(s.BuildConsoleApp());
                Assert.Contains("undefinedName", s.CompileLog);
                Assert.Throws<GEException>(() => s.Execute());
            }
        }

        // A6: a property may be changed in code only when its owner answers Modifiable.Yes.
        class Owner : IModifiable
        {
            public Modifiable Answer;
            /// <summary>
            /// Every property gets the same Answer and authorizeModify is ignored, so each fact
            /// controls the outcome through Answer alone.
            /// </summary>
            public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
            {
                return new PropertyModifiableInfo(propName, Answer);
            }
        }

        [Fact]
        public void CheckModify_AllowsOnlyAModifiableProperty()
        {
            Assert.Equal("Speed", PropertyModifiableInfo.CheckModify("Speed", new Owner { Answer = Modifiable.Yes }).PropertyName);
            // PermissionNeeded is refused just like any answer other than Yes, and the owner's
            // full type name becomes the exception Source.
            GEException ex = Assert.Throws<GEException>(() => PropertyModifiableInfo.CheckModify("Speed", new Owner { Answer = Modifiable.PermissionNeeded }));
            Assert.Equal(CommonExceptionResources.PropertyNotModifiable, ex.Message);
            Assert.Equal(typeof(Owner).FullName, ex.Source);
        }
    }
}
