/*
 * Extends HtmlTextWriter with helpers that wrap one line of text in optional bold, underline,
 * centered or heading tags, and write a line break.
 */
using System.IO;
using System.Web.UI;

namespace QuataTro.Util
{
    /// <summary>
    /// HtmlTextWriter with helpers for formatted lines and headings
    /// </summary>
    public class HtmlTextWriterEx : HtmlTextWriter
    {
        public HtmlTextWriterEx(TextWriter writer)
            : base(writer)
        {
        }

        public HtmlTextWriterEx(TextWriter writer, string tabString)
            : base(writer, tabString)
        {
        }

        public void WriteLineEx(string text, bool bold, bool underline)
        {
            if (bold)
            {
                RenderBeginTag(HtmlTextWriterTag.B);
            }
            if (underline)
            {
                RenderBeginTag(HtmlTextWriterTag.U);
            }
            this.WriteLine(text);
            // HtmlTextWriter keeps a stack of open tags, so each RenderEndTag closes the most
            // recently opened one. With both flags set, U is closed before B, so these conditions
            // only need to match how many tags were opened.
            if (bold)
            {
                RenderEndTag();
            }
            if (underline)
            {
                RenderEndTag();
            }
        }

        public void WriteHeadingEx(string text, bool center, bool underline)
        {
            RenderBeginTag(HtmlTextWriterTag.H2);
            if (center)
            {
                RenderBeginTag(HtmlTextWriterTag.Center);
            }
            if (underline)
            {
                RenderBeginTag(HtmlTextWriterTag.U);
            }
            this.WriteLine(text);
            if (center)
            {
                RenderEndTag();
            }
            if (underline)
            {
                RenderEndTag();
            }
            // Closes the H2 opened first, after any Center or U tags inside it have been closed.
            RenderEndTag();
        }

        /// <summary>
        /// Writes a line break
        /// </summary>
        public void WriteLineEx()
        {
            RenderBeginTag(HtmlTextWriterTag.Br);
            RenderEndTag();
        }
    }
}
