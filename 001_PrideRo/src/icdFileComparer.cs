/*
 * Compares two XML configuration files and sorts what it finds into three result lists: items only
 * in the first file, items only in the second, and items present in both whose contents differ.
 * FileDiff is the entry point. It loads both files and starts fresh lists. Depending on the
 * Preferences flags, it then runs the IED, service, AccessPoint, LDevice and logical-node checks,
 * the Private-setting checks and the template checks. Each check pairs elements by element name
 * plus identifying attributes read through NV. Unpaired elements go to AddSingleErrorLine; paired
 * but unequal ones go through CheckAttributes or CheckDescendants into AddDiffErrorLine. The
 * checks all append to the same lists, so they rely on FileDiff having created them; callers read
 * the results through diffs, dels and added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Forms;
using PrideRo.Strings;
using System.Threading;
using System.Globalization;
using System.Linq.Expressions;

namespace PrideRo
{
    //************************************************

    /**
     * 
     * <summary>This is main class used for data analysis. It produces three result lists: diffs, dels and added.</summary>
     * 
     */
    public class icdFileComparer
    {
        /// <summary>
        /// Rows for elements paired in both files whose contents differ; null until FileDiff has
        /// loaded both files, then replaced on every successful run.
        /// </summary>
        List<recordDiff> rDiffs;
        /// <summary>
        /// Rows for elements found only in file 1; filled through AddSingleErrorLine with bLeftPane
        /// true.
        /// </summary>
        List<recordSingle> rDel;
        /// <summary>
        /// Rows for elements found only in file 2; filled through AddSingleErrorLine with bLeftPane
        /// false.
        /// </summary>
        List<recordSingle> rAdded;

        //File 1 contains all of the data
        //File 2 may contain reduced content
        //rDel    = data that is in File 1 and not in File 2
        //rAdded  = data that is in File 2 and not in File 1
        //rDiffs  = data that appears in both - but this data is different

        public icdFileComparer()
        {
            //Check if the computers locale is suppported,the PrideRo.dll contains only english resources.
            //test if resource culture has been defined
            var cultures = new List<string> { "en-US" };

            // Matches on the first two characters of the culture name only, so any English locale
            // such as en-GB selects the en-US resources; any other locale leaves the UI culture
            // unchanged, and so does the invariant culture, whose name is empty.
            string found = (from strCulture in cultures where Thread.CurrentThread.CurrentCulture.ToString().Length >= 2 where strCulture[0] == Thread.CurrentThread.CurrentCulture.ToString()[0] where strCulture[1] == Thread.CurrentThread.CurrentCulture.ToString()[1] select strCulture).FirstOrDefault();

            // found stays null when the current culture does not start with "en", and then the UI
            // culture is left as it is.
            if( found != null)
            {
                // CurrentUICulture is per thread, so this only affects resource lookups made later
                // on the constructing thread, such as the error messages built in FileLoad.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(found);
            }
        }
//Method will return a text string
 public string NV(XAttribute att)
{

            // A missing attribute and an attribute with an empty value both give "", so the
            // queries below treat them as equal when they compare NV results.
            if(att == null || att.Value.ToString().Length == 0)
            {
                return "";
            }
            return att.Value.ToString();
 }

//Method will return a text string
 public string NVquote(XAttribute att)
{

     // Missing or empty attributes add nothing to a details string, so rows only list attributes
     // that have a value.
     if (att == null || att.Value.ToString().Length == 0)
     {
         return "";
     }
     // Yields the attribute with a leading space and the value in quotes, for example name="P1"
     // becomes ` name="P1"`, so several calls can be concatenated directly.
     return " " + att.Name.LocalName + "=\"" + att.Value.ToString() + "\"";
}

        //************************************************************
        //  attempts to load the single file
        //   returns true on success
        //   returns false upon error

        protected Boolean FileLoad(String sFile, ref XElement xml)
        {


            // Stays true unless one of the catch blocks runs; callers test this result rather than
            // the element.
            Boolean bResult = true;
            try
            {
                // The reader ignores any DTD, has no resolver for outside resources, and drops
                // whitespace-only text so that formatting differences between the two files do not
                // break DeepEquals or Value comparisons later.
                var settings = new System.Xml.XmlReaderSettings();
                settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                settings.XmlResolver = null;
                settings.IgnoreWhitespace = true;
                // The using block closes the file whether or not parsing succeeds.
                using (var reader = System.Xml.XmlReader.Create(sFile, settings))
                {
                    // xml is replaced only after a successful parse; on failure the caller's
                    // placeholder element is left untouched.
                    xml = XElement.Load(reader);
                }
            }
            catch (System.Xml.XmlException )
            {
                // Malformed XML. The message gets the full path and its last three characters, for
                // example "icd" from "x.icd", and the method reports failure instead of
                // rethrowing.
                String sMsg = string.Format(PrideRo.Strings.Resources.str_ERR_1, sFile, sFile.Substring(sFile.Length - 3));
                MessageBox.Show(sMsg, Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                bResult = false;
            }
            catch (Exception )
            {
                // Any other failure, such as a file that cannot be opened, gets its own message
                // with the same two arguments and also returns false.
                String sMsg = string.Format(PrideRo.Strings.Resources.str_ERR_2, sFile, sFile.Substring(sFile.Length - 3));
                MessageBox.Show(sMsg, Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                bResult = false;
            }
            return bResult;
        }



        /// <summary>
        /// Appends one row to rDiffs with the three context columns, the LN column, the data-object
        /// column and the file 1 and file 2 values; it throws if FileDiff has not yet created
        /// rDiffs.
        /// </summary>
        private void AddDiffErrorLine(string sIED, string sAccesspoint, string sLdev, string sLnode, string sDataobj, string sValuesandattributes1, string sValuesandattributes2)
        {
            // Row numbers are 1-based and follow insertion order: with three rows already stored,
            // the new row gets "4".
            recordDiff rD = new recordDiff(Convert.ToString(rDiffs.Count() + 1), sIED, sAccesspoint, sLdev, sLnode, sDataobj, sValuesandattributes1, sValuesandattributes2);

            rDiffs.Add(rD);
        }


        /// <summary>
        /// bLeftPane true means the item exists only in file 1 and goes to rDel; false means only
        /// in file 2 and goes to rAdded.
        /// </summary>
        private void AddSingleErrorLine(bool bLeftPane, string sDetails)
        {
            string sTC1;
            // Each list has its own numbering, so the first deleted row and the first added row
            // are both "1".
            if (bLeftPane == true)
            {
                sTC1 = Convert.ToString(rDel.Count() + 1);
            }
            else
            {
                sTC1 = Convert.ToString(rAdded.Count() + 1);
            }
            // The same flag is stored in the record, so the record itself also tells which side it
            // belongs to.
            recordSingle rS = new recordSingle(bLeftPane, sTC1, sDetails);

            if (bLeftPane == true)
            {
                rDel.Add(rS);
            }
            else
            {
                rAdded.Add(rS);
            }
        }
        //************************************************************
        //  CheckAttributes()  compare node attributes, value, num attributes, if different add to error list
        //  Assume the following
        //      xP0  the logical node where the descendant error occurs 
        //      sRelPath  = xP0 + descendant xPath path, includes name=... where applicable
        //      the difference is detected at the level of x

        int CheckAttributes(XElement x, XElement y, XElement xP0,  String sRelPath)
        {
            // -1 means no difference was reported for x; any reported difference sets 0, and
            // CheckDescendants uses this value to decide whether to report a subtree itself.
            int nFlagError = -1;
            //value diff?
            if (x.Value.ToString() != y.Value.ToString())
            {
                string sss1 = "";
                // The context walks up from xP0. The great-grandparent and grandparent are
                // optional and give "" when absent, for example when xP0 sits near the root, as in
                // the template checks.
                if (xP0.Parent != null && xP0.Parent.Parent != null && xP0.Parent.Parent.Parent != null)
                {
                    sss1 = xP0.Parent.Parent.Parent.Name.LocalName + NVquote(xP0.Parent.Parent.Parent.Attribute("name"));
                }

                string sss2 = "";
                if (xP0.Parent != null && xP0.Parent.Parent != null)
                {
                    sss2 = " " + xP0.Parent.Parent.Name.LocalName + NVquote(xP0.Parent.Parent.Attribute("name"));
                }

                // Unlike the two lines above, xP0.Parent is used here without a null test, so
                // every caller must pass an xP0 that has a parent.
                string sss3 = " " + xP0.Parent.Name.LocalName + NVquote(xP0.Parent.Attribute("name")) + " " + xP0.Name.LocalName + NVquote(xP0.Attribute("inst"));

                string sss4 = " " + x.Name.LocalName + NVquote(x.Attribute("lnType")) + NVquote(x.Attribute("lnClass")) + NVquote(x.Attribute("inst")) + NVquote(x.Attribute("prefix"));

                // XElement.Value joins the text of every descendant, so a text change anywhere in
                // the subtree is reported here: <a><b>1</b><c>2</c></a> has Value "12". The value
                // columns show the two joined texts.
                AddDiffErrorLine(sss1, sss2, sss3, sss4, NVquote(x.Attribute("name")), x.Value.ToString(), y.Value.ToString());
                nFlagError = 0;
            }

            //must add diff attribute values or total
            if (x.Attributes().Count() != y.Attributes().Count())
            {
                // A different attribute count is reported as one row holding the full XML of both
                // elements, and the per-attribute walk is skipped.
                string sss1 = "";
                if (xP0.Parent != null && xP0.Parent.Parent != null && xP0.Parent.Parent.Parent != null)
                {
                    sss1 = xP0.Parent.Parent.Parent.Name.LocalName + NVquote(xP0.Parent.Parent.Parent.Attribute("name"));
                }

                string sss2 = "";
                if (xP0.Parent != null && xP0.Parent.Parent != null)
                {
                    sss2 = " " + xP0.Parent.Parent.Name.LocalName + NVquote(xP0.Parent.Parent.Attribute("name"));
                }

                string sss3 = " " + xP0.Parent.Name.LocalName + NVquote(xP0.Parent.Attribute("name")) + " " + xP0.Name.LocalName + NVquote(xP0.Attribute("inst"));

                string sss4 = " " + x.Name.LocalName + NVquote(x.Attribute("lnType")) + NVquote(x.Attribute("lnClass")) + NVquote(x.Attribute("inst")) + NVquote(x.Attribute("prefix"));

                // This row may come in addition to a value row from the first check, so one
                // element can produce two rows.
                AddDiffErrorLine(sss1, sss2, sss3, sss4, NVquote(x.Attribute("name")), x.ToString(), y.ToString());
                nFlagError = 0;
            }
            else
            {
                // Attributes are compared by position, not by name: name="a" desc="b" against
                // desc="b" name="a" differs at index 0 ("a" against "b") and is reported, even
                // though the attribute sets are equal.
                for (int i = 0; i < x.Attributes().Count(); ++i)
                {
                    if (x.Attributes().ElementAt(i).Value.ToString() != y.Attributes().ElementAt(i).Value.ToString())
                    {
                        string sss1 = "";
                        if (xP0.Parent != null && xP0.Parent.Parent != null && xP0.Parent.Parent.Parent != null)
                        {
                            sss1 = xP0.Parent.Parent.Parent.Name.LocalName + NVquote(xP0.Parent.Parent.Parent.Attribute("name"));
                        }

                        string sss2 = "";
                        if (xP0.Parent != null && xP0.Parent.Parent != null)
                        {
                            sss2 = " " + xP0.Parent.Parent.Name.LocalName + NVquote(xP0.Parent.Parent.Attribute("name"));
                        }

                        string sss3 = " " + xP0.Parent.Name.LocalName + NVquote(xP0.Parent.Attribute("name")) + " " + xP0.Name.LocalName + NVquote(xP0.Attribute("inst"));

                        // Only this branch puts sRelPath in front of the element name, so
                        // recursive calls from CheckDescendants show their depth here but not in
                        // the other two rows.
                        string sss4 = sRelPath + x.Name.LocalName + NVquote(x.Attribute("lnType")) + NVquote(x.Attribute("lnClass")) + NVquote(x.Attribute("inst")) + NVquote(x.Attribute("prefix"));

                        // The value columns show just the two differing attributes, each as `
                        // name="value"` through NVquote.
                        AddDiffErrorLine(sss1, sss2, sss3, sss4, NVquote(x.Attribute("name")), NVquote(x.Attributes().ElementAt(i)), NVquote(y.Attributes().ElementAt(i)));
                        nFlagError = 0;
                        // Only the first differing attribute is reported; later differences in the
                        // same element add no rows.
                        break;
                    }
                }
            }

            // Returns 0 if any of the three checks added a row, otherwise -1.
            return nFlagError;
        }

        //************************************************
        //  check node descendants recursively,on error add to error list.
        //  Check if node has descendants, if so, cycle through to detect diff.

        int CheckDescendants(XElement x, XElement y, XElement xP0,  String sRelPath)
        {
            //Should have same attribute count, if not best report error for this parent node and return
            //also report value diff as error
            int nFlagError = CheckAttributes(x, y, xP0, sRelPath);

            //Because it is essential to know immeditely that one file contains an element with the same parent element, same name
            //and a difference in one of the attribute - iteration through "descendants" can NOT be used
            //(consider an example in which a new element was inserted instead of an old element)
            //instead, iteration can only be through elements of the same level!

            //first work out reporting error section (to filter out those nodes which are not in same level, or not same name
            var q = from x1 in x.Descendants() where x1.Parent.Equals(x) && x1.Attribute("name") != null from y1 in y.Descendants() where y1.Parent.Equals(y) && y1.Attribute("name") != null && (y1.Name.LocalName == x1.Name.LocalName) && (y1.Attribute("name").Value.ToString() == x1.Attribute("name").Value.ToString()) && y1.Parent.Name.LocalName == x1.Parent.Name.LocalName  && ((x1.Parent.Attribute("name") != null && y1.Parent.Attribute("name") != null && y1.Parent.Attribute("name").Value.ToString() == x1.Parent.Attribute("name").Value.ToString())          ||    (x1.Parent.Attribute("lnType") != null && y1.Parent.Attribute("lnType") != null && y1.Parent.Attribute("lnType").Value == x1.Parent.Attribute("lnType").Value && x1.Parent.Attribute("lnClass") != null && y1.Parent.Attribute("lnClass") != null && y1.Parent.Attribute("lnClass").Value == x1.Parent.Attribute("lnClass").Value &&  ((x1.Parent.Attribute("prefix") == null && y1.Parent.Attribute("prefix") == null)  ||  (x1.Parent.Attribute("prefix") != null && y1.Parent.Attribute("prefix") != null && y1.Parent.Attribute("prefix").Value == x1.Parent.Attribute("prefix").Value)) && x1.Parent.Attribute("inst") != null && y1.Parent.Attribute("inst") != null && y1.Parent.Attribute("inst").Value == x1.Parent.Attribute("inst").Value)) select new { ix = x1, iy = y1 };
            // q pairs each direct child of x that has a name attribute with each direct child of y
            // that has the same element name and name value. The parent tests compare x with y for
            // every candidate. They pass if x and y share a name value, or share lnType, lnClass
            // and inst plus prefix (absent on both or equal). If not, q is empty. As a cross join,
            // two same-named children of y both pair with one child of x.
            foreach (var e in q)
            {
                // Any paired child, even an identical one, sets the result to 0, so -1 is returned
                // only when CheckAttributes found nothing and no named children were paired.
                nFlagError = 0;
                // Identical pairs are skipped, so the positional walk below runs only when
                // DeepEquals sees some difference in the pair's subtrees.
                if (!XNode.DeepEquals(e.ix, e.iy))
                {
                    //Report Error -this i guessing thaty the error is in the parent node - report error for parent node
                    CheckAttributes(e.ix, e.iy, xP0, sRelPath);

                    //Report diff underlying node
                    
                    for (int i = 0; i < Math.Max(e.ix.Elements().Count(), e.iy.Elements().Count()); ++i)
                    {
                       // Children are compared by position, not by name; an index that only one
                       // side has counts as a difference.
                       if (i >= e.ix.Elements().Count() || i >= e.iy.Elements().Count() || XNode.DeepEquals(e.ix.Elements().ElementAt(i), e.iy.Elements().ElementAt(i)) == false)
                       {   
                          //Report this difference directly unless both child nodes have child nodes
                          if (i >= e.ix.Elements().Count() || i >= e.iy.Elements().Count() || e.ix.Elements().ElementAt(i).HasElements  ==  false   ||   e.iy.Elements().ElementAt(i).HasElements == false)
                          {
                              // sIED and sAP label the names of xP0's great-grandparent and
                              // grandparent (" " when absent), and sLD holds xP0's inst. These
                              // lookups have no null tests, so xP0 needs three ancestors here. sLN
                              // is built from x: lnType="T1", lnClass="C", inst="1" and no prefix
                              // give "LN:T1:C-1".
                              string sIED = xP0.Parent.Parent.Parent.Attribute("name") != null ? "IED:" + xP0.Parent.Parent.Parent.Attribute("name").Value : " ";
                              string sAP = xP0.Parent.Parent.Attribute("name") != null ? "AccessPoint:" + xP0.Parent.Parent.Attribute("name").Value : " ";
                              string sLD = xP0.Attribute("inst") != null ? "LDevice:" + xP0.Attribute("inst").Value : "";
                              string sLN = (x.Attribute("lnType") != null ? "LN:" + x.Attribute("lnType").Value : "") + (x.Attribute("lnClass") != null ? ":" + x.Attribute("lnClass").Value : "") + (x.Attribute("inst") != null ? "-" + x.Attribute("inst").Value : "") + (x.Attribute("prefix") != null ? "-" + x.Attribute("prefix").Value : "");
                              // The path is the parent's name, then the child's, each with its
                              // name attribute when present. With sRelPath "", parent element E
                              // without a name, and child F with name="f1", it reads "E :F:f1",
                              // where the space marks the missing parent name.
                              string sPath = sRelPath + e.ix.Parent.Name.LocalName + (e.ix.Parent.Attribute("name") != null ? ":" + e.ix.Parent.Attribute("name").Value.ToString() : " ") + ":" + e.ix.Name.LocalName + (e.ix.Attribute("name") != null ? ":" + e.ix.Attribute("name").Value.ToString() : " ");

                              // A position present on only one side leaves the other value column
                              // empty; otherwise both columns hold the full XML of the two
                              // children at index i.
                              AddDiffErrorLine(sIED, sAP, sLD, sLN, sPath, i < e.ix.Elements().Count() ? e.ix.Elements().ElementAt(i).ToString() : "", i < e.iy.Elements().Count() ? e.iy.Elements().ElementAt(i).ToString() : "");
                          }

                          else if (i >= e.iy.Elements().Count() || e.iy.Elements().ElementAt(i).HasElements == true)
                          {
                              // Reaching this point means both children at index i exist and both
                              // have children of their own. The surrounding condition is therefore
                              // always true here, and this test only re-checks the file 1 side.
                              if (e.ix.Elements().ElementAt(i).HasElements == true)
                              {
                               //Build on ' subnode name = _subnode name = parent node = _parent node =
                                  string sTmpPath = sRelPath + ":" + e.ix.Elements().ElementAt(i).Name.LocalName;
                                  // sTmpPath grows by ":" plus the child's element name and, when
                                  // present, ":" plus its name attribute at each level: "" becomes
                                  // ":F:f1", then ":F:f1:G".
                                  if (e.ix.Elements().ElementAt(i).Attribute("name") != null)
                                  {
                                      sTmpPath += ":" + e.ix.Elements().ElementAt(i).Attribute("name").Value.ToString();
                                  }

                                  if (i < e.iy.Elements().Count())
                                  {
                                      // The recursion keeps the same xP0, so the context columns
                                      // stay at the logical-node level while sTmpPath records the
                                      // depth. A negative result means the deeper call added no
                                      // rows and paired no named children, so the difference would
                                      // otherwise go unreported.
                                      if (CheckDescendants(e.ix.Elements().ElementAt(i), e.iy.Elements().ElementAt(i), xP0, sTmpPath) < 0)
                                      {
                                          string sIED = xP0.Parent.Parent.Parent.Attribute("name") != null ? "IED:" + xP0.Parent.Parent.Parent.Attribute("name").Value : " ";
                                          string sAP = xP0.Parent.Parent.Attribute("name") != null ? "AccessPoint:" + xP0.Parent.Parent.Attribute("name").Value : " ";
                                          string sLD = xP0.Attribute("inst") != null ? "LDevice:" + xP0.Attribute("inst").Value : "";
                                          string sLN = (x.Attribute("lnType") != null ? "LN:" + x.Attribute("lnType").Value : "") + (x.Attribute("lnClass") != null ? ":" + x.Attribute("lnClass").Value : "") + (x.Attribute("inst") != null ? "-" + x.Attribute("inst").Value : "") + (x.Attribute("prefix") != null ? "-" + x.Attribute("prefix").Value : "");
                                          string sPath = sRelPath + e.ix.Parent.Name.LocalName + (e.ix.Parent.Attribute("name") != null ? ":" + e.ix.Parent.Attribute("name").Value.ToString() : " ") + ":" + e.ix.Name.LocalName + (e.ix.Attribute("name") != null ? ":" + e.ix.Attribute("name").Value.ToString() : " ");

                                          // In that case the two differing children are reported
                                          // whole, with the same context columns as the leaf case
                                          // above.
                                          AddDiffErrorLine(sIED, sAP, sLD, sLN, sPath, e.ix.Elements().ElementAt(i).ToString(), e.iy.Elements().ElementAt(i).ToString());
                                      }
                                  }
                              }
                          }
                      }
                    }
                }
            }
            // 0 if CheckAttributes reported something or any named child pair was found, otherwise
            // CheckAttributes' -1.
            return nFlagError;
        }
        //************************************************************
        //  FileDiff()          --- Single, Root, Entry Point ---
        //  on entry: paths of file 1 and file 2
        //  analyses the differnces between file 1 and file 2 and stores results in error list(s)
        public Boolean FileDiff(String sFile1, String sFile2, Preferences prefs, Dictionary<uint, String> dictMM)
        {
            // An empty path ends the run before anything is loaded or reset, and the lists keep
            // the results of any earlier run.
            if( sFile1.Length == 0 ||  sFile2.Length == 0)
            {
                return false;
            }

            // These placeholder elements are replaced by FileLoad; they are never compared
            // themselves.
            XElement xml1 = new XElement("File1");
            XElement xml2 = new XElement("File2");


            // The || stops at the first failure, so file 2 is not opened if file 1 fails and the
            // user sees at most one error message.
            if (FileLoad(sFile1, ref xml1) == false || FileLoad(sFile2, ref xml2) == false)
            {
                return false;
            }

            // The wait cursor covers all the comparisons below, which can be slow because most
            // queries pair every candidate in file 1 with every candidate in file 2.
            Cursor.Current = Cursors.WaitCursor;

            IEnumerable<XElement> elem1, elem2;
            // Only the direct children of each root are taken; every check below works from these
            // top-level elements and their descendants.
            elem1 = xml1.Elements();
            elem2 = xml2.Elements();

            //New clean start for new results
            rDiffs = new List<recordDiff>();
            // New lists are created on every run that loads both files, so numbering restarts at
            // 1. A caller still holding an old list from the properties keeps the previous
            // results.
            rDiffs.Clear();
            rDel = new List<recordSingle>();
            rDel.Clear();
            rAdded = new List<recordSingle>();
            rAdded.Clear();

            // Every call appends to the shared lists, so this fixed order sets both the row order
            // and the row numbers: IED rows come first, then services, AccessPoints and LDevices.
            // buronly limits the checks to IEDs whose desc is "UR".
            if (prefs.bpublic == true)
            {
                IED_XminusY(elem1, elem2, prefs.buronly);
                S_XminusY(elem1, elem2, prefs.buronly);
                S_diffs(elem1, elem2, prefs.buronly);

                AP_XminusY(elem1, elem2, prefs.buronly);
                LD_XminusY(elem1, elem2, prefs.buronly);
                // LD_diffs also runs the logical-node additions, deletions and differences for
                // each paired LDevice, so those rows follow the LDevice rows.
                LD_diffs(elem1, elem2, prefs.buronly);

            }

            if (prefs.bprivate == true)
            {
                // dictMM only turns Modbus addresses into names in the Private rows and may be
                // null.
                Priv_XminusY(elem1, elem2);
                Priv_diffs(elem1, elem2, dictMM);
            }

            if (prefs.btemplates == true)
            {
                // Template rows come last, after all public and Private rows.
                Templates_XminusY(elem1, elem2);
                Templates_diffs(elem1, elem2);
            }

            Cursor.Current = Cursors.Default;

            // true only says both files loaded; the result lists may still be empty.
            return true;
        }

        //************************************************************
        // public access functions here onwards
        //  diffs(), dels(), added(), are accessor functions to private class members

        public List<recordDiff> diffs 
        {
            // Null until the first FileDiff call that loads both files; setting it changes the
            // list that later comparisons append to.
            get{ return rDiffs; }
            set{ rDiffs = value; }
        }

        public List<recordSingle> dels 
        {
            // Same rules as diffs, for the rows found only in file 1.
            get{ return rDel; }
            set{ rDel = value; }
        }

        public List<recordSingle> added
        {
            // Same rules as diffs, for the rows found only in file 2.
            get{ return rAdded; }
            set{ rAdded = value; }

        }

        //** Protected Defs

        //************************************************************
        //  IED_XminusY()   compare, and add to error list identified missing IED name and type
        //  on entry: Tree contains file 1 and file 2
        public void IED_XminusY(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, bool bUROnly)
        {
            // Top-level IED elements of file 2 whose NV name matches no top-level IED of file 1;
            // with bUROnly only IEDs of file 2 whose desc is "UR" are tested, but their names are
            // looked up among all IEDs of file 1.
            var qIED = from ied2 in elem2 where (ied2.Name.LocalName == "IED") where ( bUROnly == false || (ied2.Attribute("desc") != null && ied2.Attribute("desc").Value.ToString() == "UR")) where !(from ied1 in elem1 where ied1.Name.LocalName == "IED" select NV(ied1.Attribute("name"))).Contains(NV(ied2.Attribute("name"))) select new { ied2 };

            // Each one becomes an added row listing type, name, desc and manufacturer; attributes
            // that are missing or empty are left out.
            foreach (var e in qIED)
            {
                string sDetails = "IED" + NVquote(e.ied2.Attribute("type")) + NVquote(e.ied2.Attribute("name")) + NVquote(e.ied2.Attribute("desc")) + NVquote(e.ied2.Attribute("manufacturer"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query: IEDs of file 1 whose name is absent from file 2 become deleted
                // rows.
                var qIED2 = from ied1 in elem1 where ied1.Name.LocalName == "IED" where (bUROnly == false ||(ied1.Attribute("desc") != null && ied1.Attribute("desc").Value.ToString() == "UR")) where !(from ied2 in elem2 where ied2.Name.LocalName == "IED" select NV(ied2.Attribute("name"))).Contains(NV(ied1.Attribute("name"))) select new { ied1 };

                foreach (var e in qIED2)
                {
                    string sDetails = "IED" + NVquote(e.ied1.Attribute("type")) + NVquote(e.ied1.Attribute("name")) + NVquote(e.ied1.Attribute("desc")) + NVquote(e.ied1.Attribute("manufacturer"));
                    AddSingleErrorLine(true, sDetails);
                }
            }
        }

        //************************************************************
        //  S_XminusY()           compare, and add to error list

        public void S_XminusY(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, bool bUROnly)
        {
            // A service is any element whose parent is named "Services"; its owner is the element
            // holding that Services element. A service in file 2 is added when no service of file
            // 1 has the same element name under an owner with the same element name and NV name,
            // with the same desc filter on both sides.
            var s = from s2 in elem2.Descendants() where s2.Parent.Name.LocalName == "Services" where (bUROnly == false || (s2.Parent.Parent.Attribute("desc") != null && s2.Parent.Parent.Attribute("desc").Value.ToString() == "UR")) where !(from s1 in elem1.Descendants() where s1.Parent.Name.LocalName == "Services" && s1.Parent.Parent.Name.LocalName == s2.Parent.Parent.Name.LocalName where (bUROnly == false || (s1.Parent.Parent.Attribute("desc") != null && s1.Parent.Parent.Attribute("desc").Value.ToString() == "UR")) where NV(s1.Parent.Parent.Attribute("name")) == NV(s2.Parent.Parent.Attribute("name")) select s1.Name.LocalName).Contains(s2.Name.LocalName) select new { s2 };
       
            // Distinct compares the anonymous objects by their element reference, so it only drops
            // a service element that the query yields more than once.
            foreach (var e in s.Distinct())
            {
                string sDetails = e.s2.Parent.Parent.Name.LocalName + NVquote(e.s2.Parent.Parent.Attribute("name")) + " Service name \"" + e.s2.Name.LocalName + "\"";
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query reports services of file 1 with no counterpart in file 2 as
                // deleted rows.
                var qS1 = from s1 in elem1.Descendants() where s1.Parent.Name.LocalName == "Services" where (bUROnly == false || (s1.Parent.Parent.Attribute("desc") != null && s1.Parent.Parent.Attribute("desc").Value.ToString() == "UR")) where !(from s2 in elem2.Descendants() where s2.Parent.Name.LocalName == "Services" && s2.Parent.Parent.Name.LocalName == s1.Parent.Parent.Name.LocalName where (bUROnly == false || (s2.Parent.Parent.Attribute("desc") != null && s2.Parent.Parent.Attribute("desc").Value.ToString() == "UR")) where NV(s2.Parent.Parent.Attribute("name")) == NV(s1.Parent.Parent.Attribute("name")) select s2.Name.LocalName).Contains(s1.Name.LocalName) select new { s1 };

                foreach (var e in qS1.Distinct())
                {
                    string sDetails = e.s1.Parent.Parent.Name.LocalName + NVquote(e.s1.Parent.Parent.Attribute("name")) + " Service name \"" + e.s1.Name.LocalName + "\"";
                    AddSingleErrorLine(true, sDetails);
                }
            }
        }

        //************************************************************
        //  S_diffs() called to compare services, and update error list(s)
        public void S_diffs(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, bool bUROnly)
        {
            // Pairs services with the same element name whose owners match by element name and NV
            // name; with bUROnly both owners must have desc "UR".
            var s = from s1 in elem1.Descendants() where s1.Parent.Name.LocalName == "Services" from s2 in elem2.Descendants() where s2.Parent.Name.LocalName == "Services" && s2.Name.LocalName == s1.Name.LocalName && s2.Parent.Parent.Name.LocalName == s1.Parent.Parent.Name.LocalName where (bUROnly == false || (s1.Parent.Parent.Attribute("desc") != null && s1.Parent.Parent.Attribute("desc").Value.ToString() == "UR" && s2.Parent.Parent.Attribute("desc") != null && s2.Parent.Parent.Attribute("desc").Value.ToString() == "UR")) where NV(s2.Parent.Parent.Attribute("name")) == NV(s1.Parent.Parent.Attribute("name")) select new { s1, s2 };

            foreach (var e in s)
            {
                if (!XNode.DeepEquals(e.s1, e.s2))
                {
                    // Only differing pairs are checked, and only the service's own value and
                    // attributes are compared. The Services element is passed as xP0, so the
                    // owner's name fills the third context column.
                    CheckAttributes(e.s1, e.s2, e.s1.Parent, "");
                }
            }
        }

        //************************************************************
        //  AP_XminusY()           compare, and update error list
        //  on entry Tree contains file 1 and file 2

        public void AP_XminusY(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, bool bUROnly)
        {
            // An AccessPoint in file 2 is added when its IED exists in file 1 with at least one
            // AccessPoint, but none of those has the same name. AccessPoints of IEDs that have no
            // AccessPoint in file 1 are not reported here.
            var e = from ap2 in elem2.Descendants() where ap2.Name.LocalName == "AccessPoint" from ap1 in elem1.Descendants() where ap1.Name.LocalName == "AccessPoint" && NV(ap1.Parent.Attribute("name")) == NV(ap2.Parent.Attribute("name")) where (bUROnly == false || (ap1.Parent.Attribute("desc") != null && ap1.Parent.Attribute("desc").Value.ToString() == "UR" && ap2.Parent.Attribute("desc") != null && ap2.Parent.Attribute("desc").Value.ToString() == "UR")) where !(from ap11 in elem1.Descendants() where ap11.Name.LocalName == "AccessPoint" && NV(ap11.Parent.Attribute("name")) == NV(ap2.Parent.Attribute("name")) select NV(ap11.Attribute("name"))).Contains(NV(ap2.Attribute("name"))) select new { ap2 };
        
            // The join with ap1 yields the same ap2 once for every AccessPoint of the matching IED
            // in file 1; Distinct collapses these into one row.
            foreach (var elem in e.Distinct())
            {
                string sDetails = "IED" + NVquote(elem.ap2.Parent.Attribute("name")) + "  AccessPoint" + NVquote(elem.ap2.Attribute("name"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query gives deleted rows for AccessPoints of file 1 missing under the
                // same IED in file 2.
                var e1 = from ap1 in elem1.Descendants() where ap1.Name.LocalName == "AccessPoint" from ap2 in elem2.Descendants() where ap2.Name.LocalName == "AccessPoint" && NV(ap2.Parent.Attribute("name")) == NV(ap1.Parent.Attribute("name")) where (bUROnly == false || (ap1.Parent.Attribute("desc") != null && ap1.Parent.Attribute("desc").Value.ToString() == "UR" && ap2.Parent.Attribute("desc") != null && ap2.Parent.Attribute("desc").Value.ToString() == "UR")) where !(from ap22 in elem2.Descendants() where ap22.Name.LocalName == "AccessPoint" && NV(ap22.Parent.Attribute("name")) == NV(ap1.Parent.Attribute("name")) select NV(ap22.Attribute("name"))).Contains(NV(ap1.Attribute("name"))) select new { ap1 };

                foreach (var elem in e1.Distinct())
                {
                    string sDetails = "IED" + NVquote(elem.ap1.Parent.Attribute("name")) + " AccessPoint" + NVquote(elem.ap1.Attribute("name"));
                    AddSingleErrorLine(true, sDetails);
                }
            }
        }


        //************************************************************
        //  LD_XminusY() compare, and update error list
        //  on entry
        //      data provided as two tree views, File 1 and File 2

        public void LD_XminusY(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, bool bUROnly)
        {
            // LDevices are identified by their inst within the same IED (great-grandparent name)
            // and AccessPoint (grandparent name). As with AccessPoints, the join requires at least
            // one LDevice under the same IED and AccessPoint in file 1.
            var l = from ld2 in elem2.Descendants() where ld2.Name.LocalName == "LDevice" from ld1 in elem1.Descendants() where ld1.Name.LocalName == "LDevice" && NV(ld1.Parent.Parent.Parent.Attribute("name")) == NV(ld2.Parent.Parent.Parent.Attribute("name")) && NV(ld1.Parent.Parent.Attribute("name")) == NV(ld2.Parent.Parent.Attribute("name")) where bUROnly == false || (ld1.Parent.Parent.Parent.Attribute("desc") != null && ld1.Parent.Parent.Parent.Attribute("desc").Value.ToString() == "UR" && ld2.Parent.Parent.Parent.Attribute("desc") != null && ld2.Parent.Parent.Parent.Attribute("desc").Value.ToString() == "UR") where !(from ld11 in elem1.Descendants() where ld11.Name.LocalName == "LDevice" && NV(ld11.Parent.Parent.Parent.Attribute("name")) == NV(ld2.Parent.Parent.Parent.Attribute("name")) && NV(ld11.Parent.Parent.Attribute("name")) == NV(ld2.Parent.Parent.Attribute("name")) select NV(ld11.Attribute("inst"))).Contains(NV(ld2.Attribute("inst"))) select new { ld2 };
        
            // Distinct again removes the repeats produced by the join, giving one added row per
            // LDevice.
            foreach (var el in l.Distinct())
            {
                string sDetails = "IED" + NVquote(el.ld2.Parent.Parent.Parent.Attribute("name")) + " AccessPoint" + NVquote(el.ld2.Parent.Parent.Attribute("name")) + " LDevice" + NVquote(el.ld2.Attribute("inst"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query reports LDevices of file 1 that have no inst match under the
                // same IED and AccessPoint in file 2.
                var l2 = from ld1 in elem1.Descendants() where ld1.Name.LocalName == "LDevice" from ld2 in elem2.Descendants() where ld2.Name.LocalName == "LDevice" && NV(ld2.Parent.Parent.Parent.Attribute("name")) == NV(ld1.Parent.Parent.Parent.Attribute("name")) && NV(ld2.Parent.Parent.Attribute("name")) == NV(ld1.Parent.Parent.Attribute("name")) where bUROnly == false || (ld1.Parent.Parent.Parent.Attribute("desc") != null && ld1.Parent.Parent.Parent.Attribute("desc").Value.ToString() == "UR" && ld2.Parent.Parent.Parent.Attribute("desc") != null && ld2.Parent.Parent.Parent.Attribute("desc").Value.ToString() == "UR") where !(from ld22 in elem2.Descendants() where ld22.Name.LocalName == "LDevice" && NV(ld22.Parent.Parent.Parent.Attribute("name")) == NV(ld1.Parent.Parent.Parent.Attribute("name")) && NV(ld22.Parent.Parent.Attribute("name")) == NV(ld1.Parent.Parent.Attribute("name")) select NV(ld22.Attribute("inst"))).Contains(NV(ld1.Attribute("inst"))) select new { ld1 };

                foreach (var e in l2.Distinct())
                {
                    string sDetails = "IED" + NVquote(e.ld1.Parent.Parent.Parent.Attribute("name")) + " AccessPoint" + NVquote(e.ld1.Parent.Parent.Attribute("name")) + " LDevice" + NVquote(e.ld1.Attribute("inst"));
                    AddSingleErrorLine(true, sDetails);
                }
            }
        }

        //************************************************************
        //  LN_XminusY() compare, and add to error list
        //  compare file 1 node with corresponding node in file 2

        //  on entry data provided as two tree views, File 1 and File 2
        //
        public void LN_XminusY(XElement elem1, XElement elem2)
        {
            //called from LD_diffs
            var m = from ln2 in elem2.Descendants() where (ln2.Name.LocalName == "LN" || ln2.Name.LocalName == "LN0") && !(from ln1 in elem1.Descendants() where ln1.Name.LocalName == ln2.Name.LocalName && NV(ln1.Attribute("prefix")) == NV(ln2.Attribute("prefix")) && NV(ln1.Attribute("lnClass")) == NV(ln2.Attribute("lnClass")) && NV(ln1.Attribute("inst")) == NV(ln2.Attribute("inst")) select NV(ln1.Attribute("lnClass")) + NV(ln1.Attribute("prefix")) + NV(ln1.Attribute("inst"))).Contains(NV(ln2.Attribute("lnClass")) + NV(ln2.Attribute("prefix")) + NV(ln2.Attribute("inst"))) select new { ln2 };

            // elem1 and elem2 are a paired LDevice from each file. An LN or LN0 element of file 2
            // is added when file 1 has no element with the same name, prefix, lnClass and inst.
            // For example lnClass "C", no prefix and inst "1" form the compared key "C1". lnType
            // does not take part, so a changed lnType shows up in LN_diffs instead.
            foreach (var e in m)
            {
                // The row lists the element name and then lnType, lnClass, inst and prefix as
                // quoted attributes.
                string sDetails = "Logical Node \"" + e.ln2.Name.LocalName + "\"" + NVquote(e.ln2.Attribute("lnType")) + NVquote(e.ln2.Attribute("lnClass")) + NVquote(e.ln2.Attribute("inst")) + NVquote(e.ln2.Attribute("prefix"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query reports logical nodes of the file 1 LDevice missing from the
                // file 2 LDevice as deleted rows.
                var m2 = from ln1 in elem1.Descendants() where (ln1.Name.LocalName == "LN" || ln1.Name.LocalName == "LN0") && !(from ln2 in elem2.Descendants() where ln1.Name.LocalName == ln2.Name.LocalName && NV(ln1.Attribute("prefix")) == NV(ln2.Attribute("prefix")) && NV(ln1.Attribute("lnClass")) == NV(ln2.Attribute("lnClass")) && NV(ln1.Attribute("inst")) == NV(ln2.Attribute("inst")) select NV(ln2.Attribute("lnClass")) + NV(ln2.Attribute("prefix")) + NV(ln2.Attribute("inst"))).Contains(NV(ln1.Attribute("lnClass")) + NV(ln1.Attribute("prefix")) + NV(ln1.Attribute("inst"))) select new { ln1 };


                foreach (var e in m2)
                {
                    string sDetails = "Logical Node \"" + e.ln1.Name.LocalName + "\"" + NVquote(e.ln1.Attribute("lnType")) + NVquote(e.ln1.Attribute("lnClass")) + NVquote(e.ln1.Attribute("inst")) + NVquote(e.ln1.Attribute("prefix"));
                    AddSingleErrorLine(true, sDetails);
                }
            }

        }

        //************************************************************
        //  LN_diffs() compare, and add to error list

        public void LN_diffs(XElement elem1, XElement elem2)
        {
            // Pairs every element, the LDevice itself included, that has both lnType and lnClass.
            // Pairs need the same element name and equal prefix, lnClass and inst read through NV.
            // lnType is not part of the match, so a changed lnType is reported as an attribute
            // difference.
            var ln = from i1 in elem1.DescendantsAndSelf() where i1.Name != null && i1.Attribute("lnType") != null && i1.Attribute("lnClass") != null from i2 in elem2.DescendantsAndSelf() where i2.Parent.Name != null && i2.Attribute("lnType") != null && i2.Attribute("lnClass") != null && i2.Name.LocalName == i1.Name.LocalName && NV(i2.Attribute("prefix")) == NV(i1.Attribute("prefix")) && NV(i2.Attribute("lnClass")) == NV(i1.Attribute("lnClass")) && NV(i2.Attribute("inst")) == NV(i1.Attribute("inst")) select new { i1, i2 };

            foreach (var e in ln)
            {
                // Identical pairs add nothing; for the others CheckDescendants runs with the file
                // 1 LDevice as xP0, so the IED and AccessPoint names above it fill the context
                // columns.
                if (!XNode.DeepEquals(e.i1, e.i2))
                {
                    CheckDescendants(e.i1, e.i2, elem1, "");
                }
            }
        }

        //************************************************************
        //  LD_diffs() compare, and add to error list
        //  on entry, assume iedit has been updated, supplties data view with latest error infoirmation up to this point
        //  notice care, is required because part of tree view changes, nodes are replaced with more data item - not just kept static

        public void LD_diffs(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, bool bUROnly)
        {
            // Pairs LDevices with the same inst whose IED and AccessPoint names match; with
            // bUROnly both IEDs must have desc "UR". Each pairing is handled in full before the
            // next one starts.
            var d = from item1 in elem1.DescendantsAndSelf() where item1.Name.LocalName == "LDevice" from item2 in elem2.DescendantsAndSelf() where item2.Name.LocalName == "LDevice" && NV(item2.Attribute("inst")) == NV(item1.Attribute("inst")) where bUROnly == false || (item1.Parent.Parent.Parent.Attribute("desc") != null && item1.Parent.Parent.Parent.Attribute("desc").Value.ToString() == "UR" && item2.Parent.Parent.Parent.Attribute("desc") != null && item2.Parent.Parent.Parent.Attribute("desc").Value.ToString() == "UR") where NV(item2.Parent.Parent.Parent.Attribute("name")) == NV(item1.Parent.Parent.Parent.Attribute("name")) && NV(item2.Parent.Parent.Attribute("name")) == NV(item1.Parent.Parent.Attribute("name")) select new { item1, item2 };


            foreach (var e in d)
            {
                // For each pair, missing and extra logical nodes are reported before the
                // differences between matching ones.
                LN_XminusY(e.item1, e.item2);
                LN_diffs(e.item1, e.item2);
            }
        }

        //************************************************************
        //  Templates_XminusY()  compare,and add to error list

        public void Templates_XminusY(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2)
        {
            // Templates are the direct children of DataTypeTemplates, identified by element name
            // plus NV id. A template of file 2 whose id is not used by a same-named template in
            // file 1 is added.
            var t = from t2 in elem2.Descendants() where t2.Parent.Name.LocalName == "DataTypeTemplates" where !(from t1 in elem1.Descendants() where t1.Name.LocalName == t2.Name.LocalName && t1.Parent.Name.LocalName == "DataTypeTemplates" select NV(t1.Attribute("id"))).Contains(NV(t2.Attribute("id"))) select new { t2 };
            foreach (var e in t)
            {
                // The row shows the template kind, its id and, when present, its lnClass.
                string sDetails = "Template " + e.t2.Name.LocalName + NVquote(e.t2.Attribute("id")) + NVquote(e.t2.Attribute("lnClass"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query reports templates of file 1 missing from file 2 as deleted
                // rows.
                var qT1 = from t1 in elem1.Descendants() where t1.Parent.Name.LocalName == "DataTypeTemplates" where !(from t2 in elem2.Descendants() where t2.Name.LocalName == t1.Name.LocalName && t2.Parent.Name.LocalName == "DataTypeTemplates" select NV(t2.Attribute("id"))).Contains(NV(t1.Attribute("id"))) select new { t1 };

                foreach (var e in qT1)
                {
                    string sDetails = "Template " + e.t1.Name.LocalName + NVquote(e.t1.Attribute("id")) + NVquote(e.t1.Attribute("lnClass"));
                    AddSingleErrorLine(true, sDetails);
                }

            }
        }


        //************************************************************
        //  TemplateFields_XminusY()  compare,and add to error list

        public void TemplateFields_XminusY(XElement elem1, XElement elem2)
        {
            // elem1 and elem2 are a paired template. A field is a direct child of the template,
            // which is the only level where Parent.Parent is DataTypeTemplates. A field of file 2
            // is added when no same-named field of a file 1 template with the same id has its
            // name. Fields without a name all read "" and so always match here.
            var tf = from t2 in elem2.Descendants() where t2.Parent.Parent.Name.LocalName == "DataTypeTemplates" where !(from t1 in elem1.Descendants() where t1.Parent.Parent.Name.LocalName == "DataTypeTemplates" && t1.Name.LocalName == t2.Name.LocalName && NV(t1.Parent.Attribute("id")) == NV(t2.Parent.Attribute("id")) select NV(t1.Attribute("name"))).Contains(NV(t2.Attribute("name"))) select new { t2 };
            foreach (var e in tf)
            {
                string sDetails = e.t2.Parent.Name.LocalName + NVquote(e.t2.Parent.Attribute("id")) + e.t2.Name.LocalName + NVquote(e.t2.Attribute("name"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                //replacement field may have been included
                var tf1 = from t2 in elem2.Descendants() where t2.Parent.Parent.Name.LocalName == "DataTypeTemplates" where !(from t1 in elem1.Descendants() where t1.Parent.Parent.Name.LocalName == "DataTypeTemplates" && t1.Name.LocalName == t2.Name.LocalName && NV(t1.Parent.Attribute("id")) == NV(t2.Parent.Attribute("id")) select NV(t1.Attribute("ord"))).Contains(NV(t2.Attribute("ord"))) select new { t2 };
                // The same test by ord covers fields that have an ord but no name. A field that
                // changed both name and ord is reported twice, once by each test.
                foreach (var e in tf1)
                {
                    string sDetails = e.t2.Parent.Name.LocalName + NVquote(e.t2.Parent.Attribute("id")) + e.t2.Name.LocalName + NVquote(e.t2.Attribute("ord"));
                    AddSingleErrorLine(false, sDetails);
                }

                // The mirror test by name reports fields of the file 1 template missing from file
                // 2 as deleted rows.
                var tf2 = from t1 in elem1.Descendants() where t1.Parent.Parent.Name.LocalName == "DataTypeTemplates" where !(from t2 in elem2.Descendants() where t2.Parent.Parent.Name.LocalName == "DataTypeTemplates" && t2.Name.LocalName == t1.Name.LocalName && NV(t2.Parent.Attribute("id")) == NV(t1.Parent.Attribute("id")) select NV(t2.Attribute("name"))).Contains(NV(t1.Attribute("name"))) select new { t1 };
                foreach (var e in tf2)
                {
                    string sDetails = e.t1.Parent.Name.LocalName + NVquote(e.t1.Parent.Attribute("id")) + e.t1.Name.LocalName + NVquote(e.t1.Attribute("name"));
                    AddSingleErrorLine(true, sDetails);
                }

                // The mirror test by ord; fields with no ord read "" on both sides and are never
                // reported by it.
                var tf3 = from t1 in elem1.Descendants() where t1.Parent.Parent.Name.LocalName == "DataTypeTemplates" where !(from t2 in elem2.Descendants() where t2.Parent.Parent.Name.LocalName == "DataTypeTemplates" && t2.Name.LocalName == t1.Name.LocalName && NV(t2.Parent.Attribute("id")) == NV(t1.Parent.Attribute("id")) select NV(t2.Attribute("ord"))).Contains(NV(t1.Attribute("ord"))) select new { t1 };

                foreach (var e in tf3)
                {
                    string sDetails = e.t1.Parent.Name.LocalName + NVquote(e.t1.Parent.Attribute("id")) + e.t1.Name.LocalName + NVquote(e.t1.Attribute("ord"));
                    AddSingleErrorLine(true, sDetails);
                }
            }
        }

        //************************************************************
        //  TemplateFields_diffs()  compare,and add to error list
        //  fields are matched by name or by ord within the same template

        public void TemplateFields_diffs(XElement elem1, XElement elem2)
        {
            // Pairs fields of the same element name under templates of the same element name and
            // id, matched by name when both fields have one, or else by ord when both have one.
            var tt = from t1 in elem1.Descendants() where t1.Parent.Parent.Name.LocalName == "DataTypeTemplates" from t2 in elem2.Descendants() where t2.Name.LocalName == t1.Name.LocalName && t2.Parent.Name.LocalName == t1.Parent.Name.LocalName && NV(t2.Parent.Attribute("id")) == NV(t1.Parent.Attribute("id")) && ((t2.Attribute("name") != null && t1.Attribute("name") != null && NV(t2.Attribute("name")) == NV(t1.Attribute("name"))) || (t2.Attribute("ord") != null && t1.Attribute("ord") != null && NV(t2.Attribute("ord")) == NV(t1.Attribute("ord")))) select new { t1, t2 };

            foreach (var e in tt)
            {
                // Only the field's own value and attributes are compared, with the template as
                // xP0; its DataTypeTemplates parent and that element's parent fill the context
                // columns.
                CheckAttributes(e.t1, e.t2, e.t1.Parent, "");
            }
        }


        //************************************************************  
        //  CheckTemplateDescendants()  Actual worker function, compare, and add to error list
        //  on entry
        //      parent node of file1 and parent not of file 2 should be similar
        //      data provided as two tree views, File 1 and File 2
        //      update as required

        public void CheckTemplateDescendants(XElement elem1, XElement elem2)
        {
            // The template's own value and attributes are compared first. Because Value includes
            // all descendant text, a change inside any field also produces a value row here,
            // before the field-level rows.
            CheckAttributes(elem1, elem2, elem1.Parent, "");

            //specific compare new field types with replaced field types
            TemplateFields_XminusY(elem1, elem2);
            // Field differences come after the missing and extra fields of the same template.
            TemplateFields_diffs(elem1, elem2);
        }

        //************************************************************
        //  Templates_diffs() compare, and add to error list

        public void Templates_diffs(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2)
        {
            // Pairs templates of the same element name and NV id; t2 comes from
            // DescendantsAndSelf, but the parent test still limits it to direct children of
            // DataTypeTemplates.
            var t = from t1 in elem1.Descendants() where t1.Parent.Name.LocalName == "DataTypeTemplates" from t2 in elem2.DescendantsAndSelf() where t2.Name.LocalName == t1.Name.LocalName && t2.Parent.Name.LocalName == "DataTypeTemplates" && NV(t2.Attribute("id")) == NV(t1.Attribute("id")) select new { t1, t2 };

            foreach (var e in t)
            {
                // Only differing templates are examined further, so identical templates add no
                // rows.
                if (!XNode.DeepEquals(e.t1, e.t2))
                {
                    CheckTemplateDescendants(e.t1, e.t2);
                }
            }
        }

        //************************************************************
        //  Priv_XminusY()  compare, and add to error list
        //      on entry data provided as two tree views, File 1 and File 2

        public void Priv_XminusY(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2)
        {
            // A Private element of file 2 is added when the element holding it exists by name in
            // file 1 with at least one Private, and none of those has the same NV type. The join
            // with p1 makes that existence a condition.
            var p = from p2 in elem2.Descendants() where p2.Name.LocalName == "Private" from p1 in elem1.Descendants() where p1.Name.LocalName == "Private" && NV(p1.Parent.Attribute("name")) == NV(p2.Parent.Attribute("name")) && !(from p11 in elem1.Descendants() where p11.Name.LocalName == "Private" && NV(p11.Parent.Attribute("name")) == NV(p2.Parent.Attribute("name")) select NV(p11.Attribute("type"))).Contains(NV(p2.Attribute("type"))) select new { p2 };

            // Distinct removes the repeats the join produces, leaving one row per Private element.
            foreach (var e in p.Distinct())
            {
                string sDetails = "IED" + NVquote(e.p2.Parent.Attribute("name")) + " Private" + NVquote(e.p2.Attribute("type"));
                AddSingleErrorLine(false, sDetails);
            }

            {
                // The mirror query reports Private elements of file 1 missing from file 2 as
                // deleted rows.
                var qP1 = from p1 in elem1.Descendants() where p1.Name.LocalName == "Private" from p2 in elem2.Descendants() where p2.Name.LocalName == "Private" && NV(p2.Parent.Attribute("name")) == NV(p1.Parent.Attribute("name")) && !(from p22 in elem2.Descendants() where p22.Name.LocalName == "Private" && NV(p22.Parent.Attribute("name")) == NV(p1.Parent.Attribute("name")) select NV(p22.Attribute("type"))).Contains(NV(p1.Attribute("type"))) select new { p1 };

                foreach (var e in qP1.Distinct())
                {
                    string sDetails = "IED" + NVquote(e.p1.Parent.Attribute("name")) + " Private" + NVquote(e.p1.Attribute("type"));
                    AddSingleErrorLine(true, sDetails);
                }
            }
        }

        //************************************************************
        //  Priv_diffs()  compare, and add to error list

        public void Priv_diffs(IEnumerable<XElement> elem1, IEnumerable<XElement> elem2, Dictionary<UInt32, string> dictMM)
        {
            // Private text is read as one setting per line.
            var separators = new Char[] { '\n' };

            //Collecttion of privSettings in file 1
            List<privSetting> L1;
            // L1 gathers the parsed settings of every Private element in file 1, whatever element
            // holds them.
            L1 = new List<privSetting>();

            //Collecttion of privSettings in file 2  - used for subtraction
            List<privSetting> L2;
            // L2 gathers the same for file 2; the two lists are then compared through
            // dictionaries.
            L2 = new List<privSetting>();

            {
                // data set 1
                var p1 = from privP1 in elem1.Descendants() where privP1.Name.LocalName == "Private" select new { p1 = privP1 };
                foreach (var privElem in p1)
                {
                    // Value joins all text inside the Private element, so nested text is split
                    // into lines as well.
                    string modbusAA = privElem.p1.Value.ToString();

                    // RemoveEmptyEntries drops blank lines, so consecutive line breaks do not
                    // create empty settings.
                    var explodedModBusRows = modbusAA.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var x in explodedModBusRows)
                    {
                        privSetting one = new privSetting(x);
                        // Only lines that privSetting parsed into both a key and a value are kept;
                        // other lines are dropped without a row.
                        if (one != null && one.key != null && one.value != null)
                        {
                            L1.Add(one);
                        }
                    }
                }
            }

            {
                //data set 2
                var p2 = from privP2 in elem2.Descendants() where privP2.Name.LocalName == "Private" select new { p2 = privP2 };
                foreach (var privElem in p2)
                {
                    string modbusAA = privElem.p2.Value.ToString();
                    var explodedModBusRows = modbusAA.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var x in explodedModBusRows)
                    {
                        privSetting one = new privSetting(x);
                        if (one != null && one.key != null && one.value != null)
                        {
                            L2.Add(one);
                        }
                    }
                }
            }

            {
                // Both dictionaries use privSettingKey's own comparer, so key equality follows
                // that comparer rather than object identity.
                Dictionary<privSettingKey, String> dl1 = new Dictionary<privSettingKey, string>(new privSettingKey.EqualityComparer());
                Dictionary<privSettingKey, String> dl2 = new Dictionary<privSettingKey, string>(new privSettingKey.EqualityComparer());

                //build usable dictionaries
                foreach (var e in L1)
                {
                    // Dictionary.Add throws ArgumentException when two lines of the same file give
                    // keys the comparer treats as equal, and that exception leaves FileDiff.
                    dl1.Add(e.key, e.value);
                }

                foreach (var e in L2)
                {
                    dl2.Add(e.key, e.value);
                }


                //Analysis operations to be performed as set operations using dictionaries

                //loop through elements of data set L2
                foreach (KeyValuePair<privSettingKey, string> kvP in dl2)
                {
                    // A key of file 2 absent from file 1 becomes an added row showing the Modbus
                    // name from dictMM when known, otherwise the raw Modbus number, followed by
                    // group, module, item and value.
                    if (!dl1.ContainsKey(kvP.Key))
                    {
                        //added
                        String sDetails = "Private:  " + ((dictMM != null && dictMM.ContainsKey(kvP.Key.modbus) == true) ? "Name=" + dictMM[kvP.Key.modbus] : "Modbus=" + Convert.ToString(kvP.Key.modbus)) + "; Group=" + Convert.ToString(kvP.Key.grp) + "; Module=" + Convert.ToString(kvP.Key.module) + "; Item=" + Convert.ToString(kvP.Key.item) + "; Value=" + kvP.Value.ToString() + ";";
                        AddSingleErrorLine(false, sDetails);
                    }
                }

                //loop through elements of data set L1
                foreach (KeyValuePair<privSettingKey, string> kvP in dl1)
                {
                    // A key of file 1 absent from file 2 becomes a deleted row in the same format.
                    if (!dl2.ContainsKey(kvP.Key))
                    {
                        //deleted
                        String sDetails = "Private:  " + ((dictMM != null && dictMM.ContainsKey(kvP.Key.modbus) == true) ? "Name=" + dictMM[kvP.Key.modbus] : "Modbus=" + Convert.ToString(kvP.Key.modbus)) + "; Group=" + Convert.ToString(kvP.Key.grp) + "; Module=" + Convert.ToString(kvP.Key.module) + "; Item=" + Convert.ToString(kvP.Key.item) + "; Value=" + kvP.Value.ToString() + ";";
                        AddSingleErrorLine(true, sDetails);
                    }

                    else
                    {
                        //key is found compare attributes
                        string sss;
                        // TryGetValue fetches the file 2 value for a key present in both files;
                        // only a changed value adds a diff row. That row puts the name or Modbus
                        // number, the group, module and item in the four context columns, leaves
                        // the data-object column empty, and quotes the two values.
                        if (dl2.TryGetValue(kvP.Key, out sss) == true && kvP.Value.ToString() != sss)
                        {
                            //details will show the differing values in context
                            AddDiffErrorLine("Private:  " + ((dictMM != null && dictMM.ContainsKey(kvP.Key.modbus) == true) ? "Name=" + dictMM[kvP.Key.modbus] : "Modbus=" + Convert.ToString(kvP.Key.modbus)),                          //top row in table
                                "; Group=" + Convert.ToString(kvP.Key.grp),                                                                                            //drop down 
                                "; Module=" + Convert.ToString(kvP.Key.module),
                                "; Item=" + Convert.ToString(kvP.Key.item), "", "value=\"" + kvP.Value.ToString() + "\"", "value=\"" + sss + "\"");
                        }
                    }
                }
            }
        }
    }
}//end namespace
