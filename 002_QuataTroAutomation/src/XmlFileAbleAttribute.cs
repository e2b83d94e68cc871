/*
 * An attribute that can be placed only on a class and carries a serialization technique, a
 * preference flag and an optional type to skip. The technique and the preference are fixed by the
 * chosen constructor. Only SkipAttr can change afterwards, for example through a named argument.
 */
using System;

namespace QuataTro.Automation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class XmlFileAbleAttribute : Attribute
    {
        XmlFileAbleTechnique technique;
        /// <summary>
        /// Stays true for the two constructors that do not take a preference.
        /// </summary>
        bool preferXmlAble = true;
        /// <summary>
        /// Stays null unless set through SkipAttr.
        /// </summary>
        Type skipAttr = null;

        public XmlFileAbleAttribute() : base()
        {
            technique = XmlFileAbleTechnique.Normal;
        }

        public XmlFileAbleAttribute(XmlFileAbleTechnique technique) : base()
        {
            this.technique = technique;
        }

        public XmlFileAbleAttribute(bool bPreferXmlAble) : base()
        {
            this.technique = XmlFileAbleTechnique.Normal;
            this.preferXmlAble = bPreferXmlAble;
        }

        public XmlFileAbleAttribute(XmlFileAbleTechnique technique, bool bPreferXmlAble)
            : base()
        {
            this.technique = technique;
            this.preferXmlAble = bPreferXmlAble;
        }

        public bool PreferXmlAble
        {
            get
            {
                return preferXmlAble;
            }
        }

        public XmlFileAbleTechnique Technique
        {
            get
            {
                return technique;
            }
        }

        public Type SkipAttr
        {
            get
            {
                return skipAttr;
            }
            set
            {
                skipAttr = value;
            }
        }
    }
}
