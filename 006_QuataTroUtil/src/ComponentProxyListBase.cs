using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuataTro.Util {
    /// <summary>
    /// Base class for proxy classes for various FF objects
    /// </summary>
    public abstract class ComponentProxyBase {
        #region proxy icon index
        /// <summary>
        /// Image index for high res image associated with proxy objects.
        /// </summary>
        public static TypeImages m_TypeImages = new TypeImages();
        /// <summary>
        /// Main object that manages the images.
        /// </summary>
        public static TypeImages Icons {
            // One static image store is shared by all proxy instances.
            get {
                return m_TypeImages;
            }
        }
        int m_IconIndex;

        #endregion

        #region public properties
        /// <summary>
        /// Helps in getting the resources for the proxy classes. 
        /// </summary>
        public virtual System.Resources.ResourceManager Resources {
            get {
                return Util.TorbeRia.ResourceManager;
            }
        }

        /// <summary>
        /// These are the resources that are associated directly with the component.
        /// </summary>
        public virtual System.Resources.ResourceManager ComponentResources {
            get {
                return Util.TorbeRia.ResourceManager;
            }
        }
	
        /// <summary>
        /// Name of this object
        /// </summary>
        public string Name {
            get {
                return GetName();
            }
        }
        
        /// <summary>
        /// Index of the icon that represents this object
        /// </summary>
	public int IconIndex {
            get { 
                return m_IconIndex;
            }
            set {
                m_IconIndex = value;
            }
        }

        /// <summary>
        /// Returns the icon index associated with this component proxy
        /// </summary>
        /// <returns></returns>
        public virtual int GetIconIndex() {
            // A negative index means no image is stored yet, so the bitmap is drawn and added.
            // GetBitmap is only called on that first lookup.
            int intIconIndex = Icons.GetIndex(this);
            if (intIconIndex < 0) {
                intIconIndex = Icons.GetIndex(this, GetBitmap());
            }
            return intIconIndex;
        }
        /// <summary>
        /// Whether or not this component represents an FF device
        /// </summary>
        public virtual bool IsDevice {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Whether or not this component represents library container
        /// </summary>
        public virtual bool IsLibraryContainer {
            get {
                return false;
            }
        }

        /// <summary>
        /// Whether or not this component represents a controller
        /// </summary>
        public virtual bool IsController {
            get {
                return false;
            }
        }

        /// <summary>
        /// Whether or not this component represents an FF network
        /// </summary>
        public virtual bool IsNetwork {
            get {
                return false;
            }
        }

        /// <summary>
        /// Whether or not this component represents a test tool
        /// </summary>
        public virtual bool IsTool {
            get {
                return false;
            }
        }

        /// <summary>
        /// Whether or not this component represents a workstation
        /// </summary>
        public virtual bool IsWorkstation {
            get {
                return false;
            }
        }

        /// <summary>
        /// Whether or not this component represents a printer
        /// </summary>
        public virtual bool IsPrinter {
            get {
                return false;
            }
        }

        /// <summary>
        /// Whether or not this component represents something other than device/networker etc.
        /// </summary>
        public virtual bool IsOther {
            get {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Protected, so only derived proxies can create instances.
        /// </summary>
        protected ComponentProxyBase() {
        }
        #region abstract methods
        /// <summary>
        /// Returns the name associated with this component
        /// </summary>
        /// <returns></returns>
        public abstract string GetName();
        /// <summary>
        /// Returns the bitmat image. Most typically this plot/drawing code is in the class in consideration
        /// </summary>
        /// <returns></returns>
        public abstract Bitmap GetBitmap();

        /// <summary>
        /// The class that implements the functionality is responsible for initializing
        /// the component.
        /// </summary>
        /// <param name="component"></param>
        public abstract void Initialize(object component);

        /// <summary>
        /// Each derived proxy supplies its own type name.
        /// </summary>
        public abstract string ComponentTypeName { get; }
        #endregion

    }

    /// <summary>
    /// Base class for proxy classes
    /// </summary>
    public class ComponentProxyListBase : List<ComponentProxyBase> {
        /// <summary>
        /// Search the collection to see if an item with specified string is already present.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual ComponentProxyBase this [string name] {
            get {
                // Linear, case-insensitive search by Name, which calls GetName on each item every
                // time. The first match wins if names repeat.
                foreach (ComponentProxyBase componentProxy in this) {
                    // ToLower uses the current culture. A null name or a null GetName result
                    // throws NullReferenceException.
                    if (componentProxy.Name.ToLower() == name.ToLower())
                        return componentProxy;
                }
                // A name with no match gives null rather than an exception.
                return null;
            }
        }
    }
}
