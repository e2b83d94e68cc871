using System;

namespace PrideRo
{
    /// <summary>
    /// The sections that icdFileComparer.FileDiff compares; buronly keeps only IEDs whose desc is "UR".
    /// </summary>
    public class Preferences
    {
        private bool bPublic;
        private bool bPrivate;
        private bool bTemplates;
        private bool bUROnly;

        public bool bpublic
        {
            get { return bPublic; }
            set { bPublic = value; }
        }

        public bool bprivate
        {
            get { return bPrivate; }
            set { bPrivate = value; }
        }

        public bool btemplates
        {
            get { return bTemplates; }
            set { bTemplates = value; }
        }

        public bool buronly
        {
            get { return bUROnly; }
            set { bUROnly = value; }
        }
    }//end of class Preferences
}
