using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace EgdCfgClientLibrary
{
    //
    // Summary:
    //     ProgID for this COM control, what human callers use.
    [ProgId("EgdCfgClientLibrary.EgdClassFactory.03.00")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EgdClassFactory : IEgdClassFactory
    {
        /// <summary>
        /// The engine's own factory instance; every Create call is forwarded to it, so it must be
        /// set before the constructor returns.
        /// </summary>
        private IEgdClassFactory m_Factory;
        /// <summary>
        /// Captured once at construction so GetAssemblyVersion reads this COM library's name rather
        /// than reflecting again.
        /// </summary>
        private AssemblyName m_COMAssyName;

        /// <summary>
        /// Loads the engine by name at runtime; any load, lookup or creation failure is traced and
        /// rethrown, so a COM caller never receives a half-built factory.
        /// </summary>
        public EgdClassFactory()
        {
            // Resolved by Assembly.Load as a display name, so the engine DLL must be findable
            // through the normal probing rules of the host process.
            string strAssyName = "EgdCoeConfig";
            String strClassName = "CalleRia.EgdConfig.EgdClassFactoryImpl";
            Assembly assembly = null;
            Type assemblyType = null;

            // Find the actual .NET code by Type
            try
            {
                // Find Assembly
                assembly = Assembly.Load(strAssyName);

                // Get type of thinger.
                assemblyType = assembly.GetType(strClassName);

                // Set inside the try so a failure here is reported together with the load errors.
                m_COMAssyName = Assembly.GetExecutingAssembly().GetName();
            }
            catch (System.Exception exc)
            {
                // A null assembly means Assembly.Load itself threw; otherwise the failure came
                // after the load.
                if (null == assembly)
                    Trace.WriteLine("Could not load " + strAssyName + " DLL: " + exc);
                else
                    Trace.WriteLine("Could not find type for class factory: " + exc);

                // Rethrown with the original stack so COM creation fails instead of leaving
                // m_Factory null.
                throw;
            }
            // Create Instance of that Type.
            object clsType = null;
            try
            {
                // If GetType found no such class, assemblyType is null and this throws, which
                // reports a missing type as a creation failure.
                clsType = Activator.CreateInstance(assemblyType);
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine("Could not create instance of class factory: " + exc);
                throw;
            }

            // Throws InvalidCastException if the engine type does not implement IEgdClassFactory.
            m_Factory = (IEgdClassFactory)clsType;
        }

        public IEgdCfgClient CreateEgdCfgClient()
        {
            return ( m_Factory.CreateEgdCfgClient() );
        }

        public IUnusedProducedData CreateUnusedProducedData()
        {
            return ( m_Factory.CreateUnusedProducedData() );
        }

        public IWhereUsedProducedData CreateWhereUsedProducedData()
        {
            return (m_Factory.CreateWhereUsedProducedData());
        }

        public ICompareConfig CreateCompareConfig()
        {
            return (m_Factory.CreateCompareConfig());
        }

        public IBindConfig CreateBindConfig()
        {
            return (m_Factory.CreateBindConfig());
        }

        public IValidate CreateValidate()
        {
            return (m_Factory.CreateValidate());
        }

        public IToolSupport CreateToolSupport()
        {
            return (m_Factory.CreateToolSupport());
        }

        //
        // Summary:
        //     the COM version of this file, which is really the version this factory can actually produce.
        // 
        public string GetCOMVersion()
        {
            // Reflect on TypeLibVersion attribute from assembly info file.
            // Refer to other GetXxxxxVersion().
            TypeLibVersionAttribute[] tlVerAttrs;
            Assembly executingAssy = Assembly.GetExecutingAssembly();

            tlVerAttrs = (TypeLibVersionAttribute[])
               executingAssy.GetCustomAttributes(typeof(TypeLibVersionAttribute), false);
            // Without a TypeLibVersion attribute the placeholder "-.-.-.-" is returned, never an
            // exception; for example 3 and 0 give "3.0".
            if (tlVerAttrs.GetLength(0) > 0)
                return tlVerAttrs[0].MajorVersion + "." + tlVerAttrs[0].MinorVersion;
            else
                return "-.-.-.-";
        }

        //
        // Summary:
        //     the API version of the underlying .NET, which is the version this assembly provides.
        // 
        public string GetAssemblyVersion()
        {
            // The four-part version of this COM assembly, not of the engine it loads.
            return m_COMAssyName.Version.ToString();
        }

        //
        // Summary:
        //     The product version of the software providing the API the COM file will return.
        //
        public string GetProductVersion()
        {
            // Reflect on AssemblyInformationalVersion attribute from assembly info file
            // to locate version number.
            AssemblyInformationalVersionAttribute[] afvAttrs;
            Assembly executingAssy = Assembly.GetExecutingAssembly();

            afvAttrs = (AssemblyInformationalVersionAttribute[])
                executingAssy.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
            // Returns the informational version text exactly as written, or the same placeholder
            // when the attribute is absent.
            if (afvAttrs.GetLength(0) > 0)
                return afvAttrs[0].InformationalVersion;
            else
                return "-.-.-.-";
        }
    }
}
