/*
 * Fills a local repository with symbol tables for PLC1 (producer 10) and PLC2 (producer 11),
 * writes an additional-aliases CSV, and builds a VariableAliasDictionary from both. The assertions
 * cover lookups, the duplicate record, the persisted XML file, a per-device file beside it, and
 * reading that XML back into an empty dictionary.
 */
using System;
using System.IO;
using System.Linq;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

namespace Tests.EgdDevice
{
    // Job E12: the alias dictionary built from a repository's symbol tables and an additional-aliases CSV.
    public class VariableAliasDictionaryTests : IDisposable
    {
        readonly string m_Root = Path.Combine(Path.GetTempPath(), "egdalias_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// varsAndAliases holds variable/alias pairs in turn, so its length must be even for the
        /// read at i + 1.
        /// </summary>
        static void PutTable(EgdCfgClient client, string device, uint producerId, params string[] varsAndAliases)
        {
            EgdSymbolTable table = new EgdSymbolTable();
            table.Name = device;
            table.ProducerId = producerId;
            table.EnableAliasDevicePrefix = false;
            for (int i = 0; i < varsAndAliases.Length; i += 2)
                ((IVariable)table.Add(varsAndAliases[i])).Alias = varsAndAliases[i + 1];
            client.PutObject(table, EgdConfigDocType.SymbolTable, producerId, false);
            Assert.False(client.IsError(), client.LastError.DebugMsg);
        }

        [Fact]
        public void BuildsFromSymbolTablesAndCsv_RecordsDuplicates_Persists()
        {
            EgdCfgClient client = (EgdCfgClient)new EgdClassFactory().CreateEgdCfgClient();
            client.UseServer = false;
            client.LocalRootDirectory = Path.Combine(m_Root, "repo");
            PutTable(client, "PLC1", 10, "Speed", "TurbineSpeed", "Temp", "T1");
            PutTable(client, "PLC2", 11, "Speed", "TurbineSpeed");
            string persisted = Path.Combine(m_Root, VariableAliasDictionary.VariableAliasesXmlFileName);
            string csv = Path.Combine(m_Root, "extra.csv");
            // The CSV adds Flow for PLC2.Flow and T1 for PLC2.Temp; T1 already belongs to
            // PLC1.Temp, so it becomes a duplicate.
            File.WriteAllText(csv, "Alias,Variable\nFlow,PLC2.Flow\nT1,PLC2.Temp\n");

            VariableAliasDictionary aliases = new VariableAliasDictionary(client, null, false, persisted, false);
            aliases.PathToAdditionalAliasesCsv = csv;

            // There are three distinct alias names: TurbineSpeed, T1 and Flow. "t1" resolves to
            // PLC1.Temp, so lookup ignores case and the repository's entry is kept over the CSV's;
            // "Speed" is a variable name, not an alias, and gives null.
            Assert.Equal(3, aliases.GetAliases().Count);
            Assert.Equal("PLC1.Temp", aliases.GetVarName("t1"));
            Assert.Equal("PLC2.Flow", aliases.GetVarName("Flow"));
            Assert.Null(aliases.GetVarName("Speed"));
            var duplicates = aliases.Duplicates.ToDictionary(d => d.AliasName, d => string.Join(",", d.ParentVariables.OrderBy(v => v)));
            Assert.Equal("PLC1.Speed,PLC2.Speed", duplicates["TurbineSpeed"]);
            Assert.Equal("PLC1.Temp,PLC2.Temp", duplicates["T1"]);

            // The file written after the repository fill, and one file per device beside it.
            Assert.True(File.Exists(Path.Combine(m_Root, "VariableAliases_PLC2.xml")));
            // The persisted file holds two aliases and one duplicate, TurbineSpeed, because Flow
            // and the second T1 came from the CSV after it was written.
            VariableAliasDictionary reread = new VariableAliasDictionary();
            XmlDocReader.ReadFile(persisted, null, reread);
            Assert.Equal(2, reread.GetAliases().Count);
            Assert.Equal(aliases.GetVarName("TurbineSpeed"), reread.GetVarName("TurbineSpeed"));
            Assert.Equal("PLC1.Speed,PLC2.Speed", string.Join(",", reread.Duplicates.Single().ParentVariables.OrderBy(v => v)));
        }
    }
}
