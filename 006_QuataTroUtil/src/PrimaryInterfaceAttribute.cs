/*
 * Attribute that records one interface type for whatever it decorates; the constructor checks the
 * argument, so PrimaryInterface is never null and always an interface.
 */
using System;

namespace QuataTro.Util {
    /// <summary>
    /// Marks the primary interface of a type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class PrimaryInterfaceAttribute : Attribute {
        private Type m_PrimaryInterface;

        public PrimaryInterfaceAttribute(Type interfaceType) {
            if(interfaceType == null) {
                throw new ArgumentNullException("interfaceType");
            }
            // A class or struct type is rejected here, not only null.
            if(!interfaceType.IsInterface) {
                throw new ArgumentException("Must pass a type that is an interface", "interfaceType");
            }
            m_PrimaryInterface = interfaceType;
        }

        public Type PrimaryInterface {
            get { return m_PrimaryInterface; }
        }
    }
}
