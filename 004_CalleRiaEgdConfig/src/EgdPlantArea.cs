/*
 * Models plant areas as a tree: each area has a name and its own collection of child areas, and
 * EgdPlantAreas owns the top-level collection. Dotted path strings are the exchange form. Create
 * and the PlantAreaPath XML import split each path on '.' and walk down from the root, finding
 * each segment regardless of case or adding it when absent. AreaArray walks the tree depth-first
 * the other way and produces one dotted path per area, intermediate areas included. Export writes
 * those paths as PlantAreaPath elements, followed by the base class's configuration extensions.
 * For example, "UNIT1.BOILER" and "UNIT1.TURBINE" build one UNIT1 node with two children, which
 * flattens to "UNIT1", "UNIT1.BOILER", "UNIT1.TURBINE".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;


namespace CalleRia.EgdConfig
{
    /// <summary>
    /// Define Area in plant such as UNIT1 etc.
    /// </summary>
    public class EgdPlantArea : EgdCoeExtesionableBase, IEgdPlantArea
    {
        /// <summary>
        /// The name is stored as given, without trimming or checks. ToString returns it, so lists
        /// show the area by its name.
        /// </summary>
        private string m_AreaName;
        private EgdPlantAreaCollection m_PlantAreaCollection;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        public EgdPlantArea(string text):this()
        {
            m_AreaName = text;
        }

        /// <summary>
        /// 
        /// </summary>
        public EgdPlantArea()
        {
            // Each area owns its own empty child collection from the start, so Areas is never null
            // after construction and leaf areas report Count 0.
            m_PlantAreaCollection = new EgdPlantAreaCollection();
        }

        #region IEgdPlantArea Member

        /// <summary>
        /// 
        /// </summary>
        public string Name
        {
            get
            {
                return m_AreaName;
            }
            set
            {
                m_AreaName = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public IEgdPlantAreaCollection Areas
        {
            get
            {
                return m_PlantAreaCollection;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return m_AreaName;
        }


        #endregion
    }

    /// <summary>
    /// 
    /// </summary>
    public class EgdPlantAreaCollection : ArrayList, IEgdPlantAreaCollection
    {
        #region IEgdPlantAreaCollection Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public IEgdPlantArea Create(string text)
        {
            // Builds an area without inserting it into this collection; Add(string) both creates
            // and inserts.
            return new EgdPlantArea(text);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public IEgdPlantArea Add(string text)
        {
            IEgdPlantArea newArea = new EgdPlantArea(text);
            base.Add(newArea);
            return newArea;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public IEgdPlantArea Find(string text)
        {
            // Linear search that returns the first area whose name matches, ignoring case, or null
            // if none does. string.Compare with ignoreCase true uses the current culture.
            foreach (IEgdPlantArea area in this)
            {
                if (string.Compare(area.Name, text, true) == 0)
                {
                    return area;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        public new IEgdPlantArea this[int index]
        {
            // Hides the ArrayList indexer with a typed one. The getter cast throws
            // InvalidCastException if a non-area object was stored through the base ArrayList
            // methods.
            get { return (IEgdPlantArea)base[index]; }
            set { base[index] = value; }
        }

        #region IList Member


        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Add(IEgdPlantArea value)
        {
            // Returns the index at which the area was stored. No duplicate check is made here,
            // unlike the find-then-add walks in EgdPlantAreas.
            return base.Add(value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(IEgdPlantArea value)
        {
            return base.Contains(value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(IEgdPlantArea value)
        {
            return base.IndexOf(value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, IEgdPlantArea value)
        {
            base.Insert(index, value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        public void Remove(IEgdPlantArea value)
        {
            base.Remove(value);
        }

        #endregion

    

    }

    /// <summary>
    /// 
    /// </summary>
    public class EgdPlantAreas : EgdCoeExtesionableBase, IEgdPlantAreas, IXmlSerialize
    {
        /// <summary>
        /// 
        /// </summary>
        public const string XmlElementName = "PlantAreas";

        /// <summary>
        /// 
        /// </summary>
        public const string XmlConfigExtensionCode = "MasterPlantAreas";

        private EgdPlantAreaCollection m_PlantAreaCollection;

        static EgdPlantAreas()
        {
            // Runs once, before the type is first used, and registers this class with the XML
            // reflection utility for the PlantAreas root element.
            XmlReflectionUty.RegisterXmlRootElementType(typeof(EgdPlantAreas), XmlElementName);
        }

        /// <summary>
        /// 
        /// </summary>
        public EgdPlantAreas()
        {
            m_PlantAreaCollection = new EgdPlantAreaCollection();
        }


        private bool Find(string text, ArrayList areapathlist)
        {
            // Case-insensitive membership test that keeps each path once in the output list.
            foreach (string path in areapathlist)
            {
                if (string.Compare(text, path, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void BuildAreaPath(IEgdPlantAreaCollection areacollection, string partialarea, ArrayList areapathlist)
        {
            // A null collection ends this branch of the recursion without adding anything.
            if (areacollection == null)
            {
                return;
            }

            string area;

            // Casts to the concrete class, so an area of another IEgdPlantArea type in the
            // collection makes this loop throw InvalidCastException.
            foreach (EgdPlantArea areadata in areacollection)
            {
                // Both branches build the same path: the parent path plus '.' plus the name, or
                // just the name at the top level. Only areas with children recurse, passing their
                // own path as the new prefix so that their children become, for example,
                // "UNIT1.BOILER".
                if (areadata.Areas.Count > 0)
                {
                    if (partialarea.Length == 0)
                    {
                        area = areadata.Name;
                    }
                    else
                    {
                        area = partialarea + "." + areadata.Name;
                    }
                    // A parent is added before its children, so every prefix appears ahead of its
                    // longer paths and a later import rebuilds parents first.
                    if (!Find(area, areapathlist))
                    {
                        areapathlist.Add(area);
                    }

                    BuildAreaPath(areadata.Areas, area, areapathlist);
                }
                else
                {
                    if (string.IsNullOrEmpty(partialarea))
                    {
                        area = areadata.Name;
                    }
                    else
                    {
                        area = partialarea + "." + areadata.Name;
                    }

                    if (!Find(area, areapathlist))
                    {
                        areapathlist.Add(area);
                    }
                }
            }
        }



        #region IEgdPlantAreas Member

        /// <summary>
        ///  Array containing list of all plant area paths.
        /// </summary>
        /// <returns>Array of dotted plant area paths.</returns>
      
        public string[] AreaArray()
        {
            // Starts at the root with an empty prefix. A tree with no areas yields a zero-length
            // array, not null.
            ArrayList areapathlist = new ArrayList();
            BuildAreaPath(m_PlantAreaCollection, "", areapathlist);
            string[] areamatrix = (string[]) areapathlist.ToArray(typeof(string));
            return areamatrix;
        }

        /// <summary>
        /// 
        /// </summary>
        public IEgdPlantAreaCollection Areas
        {
            get
            {
                return m_PlantAreaCollection;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="areabranches"></param>
        public void Create(string[] areabranches)
        {
            // Replaces the whole tree, so areas from earlier calls or imports are discarded.
            m_PlantAreaCollection = new EgdPlantAreaCollection();

            IEgdPlantAreaCollection areacollection = m_PlantAreaCollection;
            char[] separator = new char[] { '.' };
            IEgdPlantArea area;

            foreach (string areabranch in areabranches)
            {
                string[] fieldarray = areabranch.Split(separator);
                // Every branch restarts at the root, so shared leading segments merge: "UNIT1.A"
                // and then "UNIT1.B" reuse the UNIT1 node found on the second pass.
                areacollection = m_PlantAreaCollection;

                foreach (string field in fieldarray)
                {
                    area = areacollection.Find(field);
                    if (area == null)
                    {
                        area = areacollection.Add(field);
                    }

                    areacollection = area.Areas;
                }

            }
        }
        #endregion


        #region IXmlSerialize Member

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // The base class gets the element first, and any element it accepts stops here.
            if (base.ImportXmlElement(reader))
            {
                return true;
            }

           

            if (reader.Name == "PlantAreaPath")
            {
                string area;
                char[] separator = new char[] { '.' };

                IEgdPlantArea plantArea;

                // Import adds to the existing tree rather than replacing it, so repeated or
                // overlapping paths merge into the same nodes.
                IEgdPlantAreaCollection areacollection = m_PlantAreaCollection;

                if (reader.HasAttribute("Path"))
                {
                    area = reader.AttrToString("Path");
                    string[] arealist = area.Split(separator);

                    foreach (string subArea in arealist)
                    {
                        plantArea = areacollection.Find(subArea);

                        if (plantArea == null)
                        {
                            plantArea = areacollection.Add(subArea);
                        }

                        areacollection = plantArea.Areas;
                    }
                }

                // A PlantAreaPath element without a Path attribute is still reported as handled
                // and changes nothing.
                return true;
            }

            // Any other element name is left unhandled.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Because AreaArray also lists intermediate areas, the written paths overlap. That
            // does no harm on import, since existing segments are found rather than added again.
            string[] areamatrix = AreaArray();

            if (areamatrix.Length > 0)
            {
                foreach (string area in areamatrix)
                {
                    writer.WriteStartElement("PlantAreaPath");
                    writer.WriteAttr("Path", area);
                    writer.WriteEndElement();
                }
            }
            // Extensions are written after all paths, so they follow the PlantAreaPath elements in
            // the output.
            this.ExportConfigExtensions(writer);
        }

        #endregion
    }

 
}
