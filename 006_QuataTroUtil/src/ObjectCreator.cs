/*
 * Resolves a type by its full name from a named assembly and can create an instance of it.
 * Failures are written to Trace and turn into a null return rather than an exception. The overload
 * with tryOtherAssemblies can also search the assemblies referenced by the entry assembly. That
 * happens when the named assembly won't load or lacks the type. Each CreateInstance resolves the
 * type through the matching CreateType overload, then calls Activator.CreateInstance.
 */
using System;
using System.Diagnostics;
using System.Reflection;


namespace QuataTro.Util
{
	/// <summary>
	/// Summary description for ObjectCreator.
	/// </summary>
	public abstract class ObjectCreator
	{
		public static Type CreateType(string className, string assemblyName)
		{
            Type type = null;
			try
			{
				Assembly assembly = Assembly.Load(assemblyName);
				// GetType returns null without throwing when the class is absent, so that case is
				// not traced here.
				type = assembly.GetType(className);
			}
			catch (Exception e)
			{
				Trace.WriteLine("Could not create type " + className + " using assembly " + assemblyName + ":" + e);                
			}
            return type;
		}

        public static Type CreateType(string className, string assemblyName, bool tryOtherAssemblies)
        {
            Exception firstException = null;
            Type type = null;
            try
            {
                Assembly assembly = Assembly.Load(assemblyName);
                type = assembly.GetType(className);
            }
            catch (Exception e)
            {
                // The load error is kept and reported only if the fallback search also fails. It
                // stays null when the assembly loaded but lacked the type.
                firstException = e;
            }

            // Return now if we have a match or we're not told to look for the class in other assemblies
            if (type != null || !tryOtherAssemblies)
                return type;

            // Our only allowed automatic backup method for getting the Type is to search the referenced 
            // assemblies to see if one has a Type with the same name.

            // The entry assembly
            Assembly[] referencingAssemblies = new Assembly[] { Assembly.GetEntryAssembly() };

            foreach (Assembly referencingAssembly in referencingAssemblies)
            {
                // GetEntryAssembly can return null, for example under an unmanaged host, and then
                // no fallback search happens.
                if (referencingAssembly == null)
                    continue;
                foreach (AssemblyName referencedAssemblyName in referencingAssembly.GetReferencedAssemblies())
                {
                    try
                    {
                        // Assemblies that fail to load are skipped silently. The first referenced
                        // assembly holding className wins, in the order GetReferencedAssemblies
                        // gives.
                        Assembly referencedAssembly = Assembly.Load(referencedAssemblyName);
                        type = referencedAssembly.GetType(className);
                    }
                    catch
                    {
                    }
                    if (type != null)
                        return type;
                }
            }
            Trace.WriteLine("Could not create type " + className + " using any detected assembly:" + firstException);
            return null;
        }

		public static object CreateInstance(string className, string assemblyName)
		{
			Type type = CreateType(className, assemblyName);
			if (type==null)
				return null;

			try
			{
				// Passing true permits a non-public parameterless constructor. A type without one,
				// or whose constructor throws, ends up traced and returns null.
				object o = Activator.CreateInstance(type, true);
				return o;
			}
			catch (Exception e)
			{
				Trace.WriteLine("Could not create instance of " + type.ToString() + ":" + e);
			}
			return null;
		}        
        
        public static object CreateInstance(string className, string assemblyName, bool tryOtherAssemblies)
        {
            // This matches the two-argument CreateInstance, except the type lookup may use the
            // referenced-assembly fallback.
            Type type = CreateType(className, assemblyName, tryOtherAssemblies);
            if (type == null)
                return null;

            try
            {
                object o = Activator.CreateInstance(type, true);
                return o;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Could not create instance of " + type.ToString() + ":" + e);
            }
            return null;
        }
	}
}
