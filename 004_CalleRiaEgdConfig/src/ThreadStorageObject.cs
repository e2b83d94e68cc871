/*
 * Holds a thread together with a device name string in one object.
 */
namespace CalleRia.EgdConfig
{
    internal class ThreadStorageObject
    {
        internal string DevName;
        internal System.Threading.Thread MyThread;

        /// <summary>
        /// Stores both arguments as given, with no null checks.
        /// </summary>
        internal ThreadStorageObject(System.Threading.Thread myThread, string devName)
        {
            MyThread = myThread;
            DevName = devName;
        }
    }
}
