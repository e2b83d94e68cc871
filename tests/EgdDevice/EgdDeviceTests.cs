/*
 * Starts a configuration server on a free loopback port over its own temporary "device" directory.
 * It fills that directory and a separate "config" directory through EgdCfgRepository, then reads
 * documents back over HTTP with EgdHttpDeviceClient into an EgdDevice. What the server returns
 * depends on the Active flag set on the repository when each document was written, so the order of
 * puts and flag changes decides which documents count as active. Each test instance has its own
 * root and port, and Dispose stops the server before deleting the root.
 */
using System;
using System.IO;
using CalleRia.EgdConfig;
using EgdCfgClientLibrary;
using Xunit;

namespace Tests.EgdDevice
{
    // Job E9: active documents read straight from a device (the stand-in server on its own loopback port),
    // through the address of the device's GuiDevice document, into an EgdDevice.
    public class EgdDeviceTests : IDisposable
    {
        const string Gui = "<GuiDevice EGDSpecVersion=\"3.04\" ConfigTimeSecs=\"1700000000\" xmlns=\"http://egd.example/EGD\">" +
            "<Device Name=\"Turbine1\" ToolName=\"TurbineTool\" ProducerId=\"10\" /><IPAddress Value=\"127.0.0.1\" /></GuiDevice>";
        const string Profile = "<EGDProfile EGDSpecVersion=\"3.04\" ConfigTimeSecs=\"1700000000\" DeviceName=\"Turbine\" ProducerId=\"10\" DeviceClass=\"3\" xmlns=\"http://egd.example/EGD\" />";

        /// <summary>
        /// The GUID in "N" format is 32 hex digits without hyphens, so concurrent runs get separate
        /// roots.
        /// </summary>
        readonly string m_Root = Path.Combine(Path.GetTempPath(), "egddev_" + Guid.NewGuid().ToString("N"));
        readonly int m_Port;
        readonly EgdConfigServer.Server m_Device;

        public EgdDeviceTests()
        {
            m_Port = Tests.EgdServer.EgdServerTests.FreePort();
            // The server's root is the same "device" directory the test writes through onDevice,
            // so those files are what it serves.
            m_Device = new EgdConfigServer.Server(Path.Combine(m_Root, "device"), m_Port);
            m_Device.Start();
        }

        public void Dispose()
        {
            // The server is disposed first so it no longer works from the directory removed on the
            // next line.
            m_Device.Dispose();
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Only the producer name varies, so an assertion can tell which copy came back: "Running1"
        /// from the device, "Planned1" from the config repository.
        /// </summary>
        static string Produced(string name)
        {
            return "<ProducedData EGDSpecVersion=\"3.04\" xmlns=\"http://egd.example/EGD\"><Producer Name=\"" + name +
                "\" ProducerId=\"10\" ConfigTimeSecs=\"1700000000\" ConfigTimeNSecs=\"0\"><IPAddress Value=\"127.0.0.1\" /></Producer></ProducedData>";
        }

        static string Consumed(string name)
        {
            return "<ConsumedData EGDSpecVersion=\"3.04\" xmlns=\"http://egd.example/EGD\"><Consumer Name=\"" + name +
                "\" ProducerId=\"10\" ConfigTimeSecs=\"1700000000\"><IPAddress Value=\"127.0.0.1\" /></Consumer></ConsumedData>";
        }

        [Fact]
        public void ReadsActiveDocumentsFromTheDevice()
        {
            EgdCfgRepository onDevice = new EgdCfgRepository(Path.Combine(m_Root, "device"));
            // ProducedData and GuiDevice are written while Active is true; ConsumedData "Pending"
            // is written after it is cleared, which is why the active request for ConsumedData
            // fails later.
            onDevice.Active = true;
            onDevice.PutString(EgdConfigDocType.ProducedData, 10, Produced("Running1"));
            onDevice.PutString(EgdConfigDocType.GuiDevice, 10, Gui);
            onDevice.Active = false;
            onDevice.PutString(EgdConfigDocType.ConsumedData, 10, Consumed("Pending"));
            // A second repository over "config", which the server does not serve, holds planned
            // copies plus the EGDProfile; the profile and GuiDevice objects handed to the client
            // come from here.
            EgdCfgRepository config = new EgdCfgRepository(Path.Combine(m_Root, "config"));
            config.PutString(EgdConfigDocType.ProducedData, 10, Produced("Planned1"));
            config.PutString(EgdConfigDocType.GuiDevice, 10, Gui);
            config.PutString(EgdConfigDocType.EGDProfile, 10, Profile);
            config.PutString(EgdConfigDocType.ConsumedData, 10, Consumed("Planned"));
            Assert.False(config.IsError(), config.LastError.DebugMsg);
            IEgdProfile profile = (IEgdProfile)config.GetObject(EgdConfigDocType.EGDProfile, 10);
            IEgdGuiDevice gui = (IEgdGuiDevice)config.GetObject(EgdConfigDocType.GuiDevice, 10);
            gui.IPAddresses[0].ConfigurationPort = (uint)m_Port;   // the device's configuration port (7937 unless set)
            CalleRia.EgdConfig.EgdDevice device = new CalleRia.EgdConfig.EgdDevice();

            using (EgdHttpDeviceClient client = new EgdHttpDeviceClient { Active = true })
            {
                foreach (EgdConfigDocType docType in new[] { EgdConfigDocType.ProducedData, EgdConfigDocType.GuiDevice })
                {
                    IConfigStatus status = client.GetDocFromDevice(docType, 10, null, profile, gui, null);
                    Assert.Equal(ConfigStatusCode.Success, status.ErrorCode);
                    Assert.True(client.ReturnIsActive);
                    // The device's indexer stores each returned object under its document type;
                    // the Name and ProducerId asserted at the end come from the GuiDevice stored
                    // here.
                    device[docType] = client.ReturnObject;
                }

                // Pending only on the device: the active request fails; the repository's copy comes back, as not active, only when asked for.
                Assert.NotEqual(ConfigStatusCode.Success, client.GetDocFromDevice(EgdConfigDocType.ConsumedData, 10, null, profile, gui, null).ErrorCode);
                EgdIPAddress seed = new EgdIPAddress("", "127.0.0.1") { ConfigurationPort = (uint)m_Port };
                // The seed points the repository overloads at the server's port; with false the
                // repository's copy is not used as a fallback and the call fails, with true the
                // planned ConsumedData comes back flagged not active.
                Assert.NotEqual(ConfigStatusCode.Success, client.GetDocFromDevice(EgdConfigDocType.ConsumedData, 10, null, config, false, seed).ErrorCode);
                IConfigStatus fallback = client.GetDocFromDevice(EgdConfigDocType.ConsumedData, 10, null, config, true, seed);
                Assert.Equal(ConfigStatusCode.Success, fallback.ErrorCode);
                Assert.Contains("Planned", client.ReturnXml);
                Assert.False(client.ReturnIsActive);
                // Neither the device nor the repository has it: the device's failure is kept as the status.
                Assert.NotEqual(ConfigStatusCode.Success, client.GetDocFromDevice(EgdConfigDocType.SymbolTable, 10, null, config, true, seed).ErrorCode);
                // After the failed SymbolTable call, ReturnNotModified stays false.
                Assert.False(client.ReturnNotModified);
            }

            // "Running1" rather than "Planned1" shows ProducedData came from the device, not from
            // the config repository.
            Assert.Equal("Running1", device.ProducedData.Producer.Name);
            Assert.Equal("Turbine1", device.Name);
            Assert.Equal(10u, device.ProducerId);
            Assert.Equal("127.0.0.1", device.GuiDevice.IPAddresses[0].Address);
        }
    }
}
