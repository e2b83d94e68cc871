using System.Windows.Forms;
using QuataTro.Automation;

namespace QuataTro.Util
{
    public abstract class Global
    {
        /// <summary>
        /// Reinitializes the GlobalValues to empty dictionaries
        /// </summary>
        protected static void ResetGlobalValues()
        {
            // Replacing the instance drops any shared section set up by UseSharedSection, so the
            // new values are process-local until it is called again.
            m_Values= new GlobalValues();
        }

        /// <summary>
        /// The Global.Values dictionary, to be used to get/set global values in code
        /// </summary>
        public static GlobalValues Values
        {
            get { return m_Values; }
        }

        /// <summary>
        /// A set of default values that are used to initialize the Values dictionaries if the values are not found in the Values dictionaries themselves
        /// </summary>
        public static StringToObjectAssociation DefaultValues
        {
            // GlobalValues.GetValue falls back to this when a key is missing and copies the
            // default into the collection, and Save copies in every default not already present.
            get { return m_DefaultValues; }
        }

        /// <summary>
        /// The Global.Values dictionary
        /// </summary>
        private static GlobalValues m_Values = new GlobalValues();

        /// <summary>
        /// A set of default values that are used to initialize the Values dictionaries if the values are not found in the Values dictionaries themselves
        /// </summary>
        private static StringToObjectAssociation m_DefaultValues = new StringToObjectAssociation();
    }
}
