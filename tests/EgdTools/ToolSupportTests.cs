/*
 * Tests the tool-support object made by the class factory. It covers registering a tool under a
 * random name in the registry and reading its settings back, parsing EGD command-line arguments,
 * and launching a registered tool for a device whose GuiDevice document names it. Each instance
 * has its own temporary folder and tool name. Dispose unregisters the tool if a test left it
 * registered, then deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;
using Xunit;

namespace Tests.EgdTools
{
    // Job E8: tool registration in (Mono's) registry, EGD command line arguments, launching a registered tool.
    public class ToolSupportTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "egdtools_" + Guid.NewGuid().ToString("N"));
        readonly string m_Tool = "egdtesttool_" + Guid.NewGuid().ToString("N");   // Mono keeps registry key names in lower case
        readonly IToolSupport m_Tools = new EgdClassFactory().CreateToolSupport();

        public ToolSupportTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            // Checked first so UnRegisterTool is only called for a name that is still registered.
            if (m_Tools.IsToolRegistered(m_Tool))
                m_Tools.UnRegisterTool(m_Tool);
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void RegisterListUnregister()
        {
            // Counting relative to before lets other tools already be registered on the machine.
            int before = m_Tools.GetNumberOfToolsRegistered;

            m_Tools.RegisterTool(m_Tool, "/usr/bin/tool", true, "toolproc");

            Assert.False(m_Tools.IsError(), m_Tools.LastError.DebugMsg);
            Assert.True(m_Tools.IsToolRegistered(m_Tool));
            Assert.Contains(m_Tool, m_Tools.GetToolsRegistered());
            Assert.Equal(before + 1, m_Tools.GetNumberOfToolsRegistered);
            Assert.Equal("/usr/bin/tool", m_Tools.GetAppPath(m_Tool));
            Assert.Equal("toolproc", m_Tools.GetProcessName(m_Tool));
            Assert.True(m_Tools.IsSingleInstance(m_Tool));

            m_Tools.UnRegisterTool(m_Tool);

            Assert.False(m_Tools.IsToolRegistered(m_Tool));
            Assert.DoesNotContain(m_Tool, m_Tools.GetToolsRegistered());
            Assert.Equal(before, m_Tools.GetNumberOfToolsRegistered);
            // After unregistering, the lookup returns the empty string and sets
            // NAMED_OBJECT_NOT_FOUND rather than throwing.
            Assert.Equal("", m_Tools.GetAppPath(m_Tool));
            Assert.Equal(ConfigStatusCode.NAMED_OBJECT_NOT_FOUND, m_Tools.LastErrorCode);
        }

        [Fact]
        public void ParsesEgdArguments_BadActionIsNone()
        {
            // The first element packs several tokens into one string, separated by a space and a
            // tab. The unknown action Rename gives NONE, yet EGDDEVICE:10 is still found inside
            // it.
            string[] args = { "/x EGDACTION:Rename\tEGDDEVICE:10", "EGDCOLLECTION:Plant" };

            Assert.Equal(EgdCmdArgsActionType.NONE, m_Tools.GetActionType(args));
            // A lower-case keyword and value still parse to MODIFY.
            Assert.Equal(EgdCmdArgsActionType.MODIFY, m_Tools.GetActionType(new[] { "egdaction:modify" }));
            Assert.Equal(EgdCmdArgsActionType.NONE, m_Tools.GetActionType(new[] { "EGDDEVICE:10" }));
            Assert.Equal("10", m_Tools.GetProducerID(args));
            // EGDDEVICE:0 followed by EGDDEVICE:10 gives the empty string, not 10.
            Assert.Equal("", m_Tools.GetProducerID(new[] { "EGDDEVICE:0", "EGDDEVICE:10" }));
            Assert.Equal("Plant", ((ToolSupport)m_Tools).GetCollectionNameFromArgs(args));
        }

        [Fact]
        public void LaunchByProducerId_StartsTheDevicesToolWithTheArguments()
        {
            IEgdCfgClient client = new EgdClassFactory().CreateEgdCfgClient();
            client.UseServer = false;
            client.LocalRootDirectory = Path.Combine(m_Dir, "repo");
            // The GuiDevice document for producer 10 names the tool registered below.
            // LaunchToolByProducerID finds the tool through this document.
            client.PutString(EgdConfigDocType.GuiDevice, "10", "<GuiDevice EGDSpecVersion=\"3.04\" ConfigTimeSecs=\"1700000000\" xmlns=\"http://egd.example/EGD\">" +
                "<Device Name=\"Turbine1\" ToolName=\"" + m_Tool + "\" ProducerId=\"10\" /><IPAddress Value=\"127.0.0.1\" /></GuiDevice>", false);
            Assert.False(client.IsError(), client.LastError.DebugMsg);
            string script = Path.Combine(m_Dir, "tool.sh"), output = Path.Combine(m_Dir, "args.txt");
            // The script writes its arguments one per line to a temporary file and renames it, so
            // the output file appears only once complete and the polling loop never reads it half
            // written.
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" > '" + output + ".tmp' && mv '" + output + ".tmp' '" + output + "'\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            m_Tools.RegisterTool(m_Tool, script, false, "tool");

            // Arguments naming device 11 for producer 10 are rejected with INVALID_PRODUCER_ID.
            m_Tools.LaunchToolByProducerID(client, "EGDDEVICE:11", "10");
            Assert.Equal(ConfigStatusCode.INVALID_PRODUCER_ID, m_Tools.LastErrorCode);
            m_Tools.LaunchToolByProducerID(client, "", "12");   // no GuiDevice: the repository's error
            Assert.True(client.IsError());
            // With no GuiDevice for 12, the tool object carries the repository client's error
            // message.
            Assert.Equal(client.LastError.DebugMsg, m_Tools.LastError.DebugMsg);

            m_Tools.LaunchToolByProducerID(client, "EGDDEVICE:10 EGDACTION:MODIFY", "10");

            Assert.False(m_Tools.IsError(), m_Tools.LastError.DebugMsg);
            // The tool runs as a separate process, so the test polls up to 100 times at 100 ms,
            // about 10 seconds.
            for (int i = 0; i < 100 && !File.Exists(output); i++)
                Thread.Sleep(100);
            // A single line shows the whole argument string reached the script as one argument.
            Assert.Equal("EGDDEVICE:10 EGDACTION:MODIFY\n", File.ReadAllText(output));
        }
    }
}
