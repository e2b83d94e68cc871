/*
 * Builds the configuration objects this library hands out, and reports version strings. Every
 * Create method first sets up the two trace switches once per process, using a public static flag,
 * and then returns a new object. Building a factory also sets a process-wide setting in
 * EgdClassFactoryGlobals to false, which stays false for any code that reads it afterwards.
 */
using System;
using EgdCfgClientLibrary;
using System.Diagnostics;
using System.Reflection;
using QuataTro.Util;

namespace CalleRia.EgdConfig
{   public class EgdClassFactoryImpl : IEgdClassFactory
    {

            #region Trace System init
        
        // we need just one instance of the trace system for a managed COM
        // Once certified that all operations will be disallowed until 
        // one instance of CfgClient is created.
        public static bool InitializedTraceSystem = false;
        static EgdClassFactoryImpl()
        {      
        }

        /// <summary>
        /// The first call creates both trace switches and logs their levels. Later calls do
        /// nothing, because the flag is already true.
        /// </summary>
        public static void InitializeTraceSystem()
        {
            if (!InitializedTraceSystem)
            {
                // The flag is set before the switches are created, so later calls skip setup even
                // if a step below throws.
                InitializedTraceSystem = true;

                CoeTrace.Create("EgdCfgClientTraceSwitch", "Trace switch for the EGD Cfg Client.");
                QuataTro.Util.JalmeDor.Create("ApplicationDefaultSwitch", "Trace switch for TestDotNetClient");

                CoeTrace.WriteLine("Trace switch " + CoeTrace.TraceSwitch.DisplayName + " initialized; set at level " + CoeTrace.TraceSwitch.Level);
                QuataTro.Util.JalmeDor.WriteLine("Trace switch " + QuataTro.Util.JalmeDor.TraceSwitch.DisplayName + " initialized; , set at level " + QuataTro.Util.JalmeDor.TraceSwitch.Level);

            }

        }
        #endregion

        /// <summary>
        /// Because the setting is static, one factory being built turns it off for every later
        /// reader in the process, not just for this instance.
        /// </summary>
        public EgdClassFactoryImpl()
        {
            EgdClassFactoryGlobals.UseExtensionForNotModifiedConfigTime = false;
        }
        #region IEgdClassFactory Members

        public IEgdCfgClient CreateEgdCfgClient()
        {
            // Tracing is set up before the object is built, so it is ready before the new client
            // runs.
            InitializeTraceSystem();
            return new EgdCfgClient();
        }

        public IUnusedProducedData CreateUnusedProducedData()
        {
            InitializeTraceSystem();
            return new UnusedProducedData();
        }

        public IWhereUsedProducedData CreateWhereUsedProducedData()
        {
            InitializeTraceSystem();
            return new WhereUsedProducedData();
        }

        public ICompareConfig CreateCompareConfig()
        {
            InitializeTraceSystem();
            return new CompareConfig();
        }

        public IBindConfig CreateBindConfig()
        {
            InitializeTraceSystem();
            return new BindConfig();
        }

        public IValidate CreateValidate()
        {
            InitializeTraceSystem();
            return new Validate();
        }
        public IToolSupport CreateToolSupport()
        {
            InitializeTraceSystem();
            return new ToolSupport();
        }

        public string GetCOMVersion()
        {
            // Returns a fixed string and reads nothing.
            return "-.-.-.-";
        }

        public string GetAssemblyVersion()
        {
            System.Version version = Assembly.GetExecutingAssembly().GetName().Version;

            return version.ToString();
        }

        public string GetProductVersion()
        {
            return "-.-.-.-";
        }

        #endregion
              
    }

    internal static class EgdClassFactoryGlobals
    {
        static EgdClassFactoryGlobals()
        {
        }

        /// <summary>
        /// Starts true and stays true until an EgdClassFactoryImpl is built.
        /// </summary>
        private static bool useExtensionForNotModifiedConfigTime = true;

        public static bool UseExtensionForNotModifiedConfigTime
        {
            get { return useExtensionForNotModifiedConfigTime; }
            set { useExtensionForNotModifiedConfigTime = value; }
        }
    }
}
