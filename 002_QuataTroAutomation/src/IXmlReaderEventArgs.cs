/*
 * Carries the data for one reader event: the IXmlTextReaderEx, a message, an error flag, an
 * XmlEventReason, an exception, the parsing class name and a caller handle.
 * IXmlTextReaderEx.FireEvent takes it.
 */
using System;

namespace QuataTro.Automation
{
    public interface IXmlReaderEventArgs
    {
        IXmlTextReaderEx Reader { get; set; }
        string Message { get; set; }
        bool IsError { get; set; }
        XmlEventReason Reason { get; set; }
        Exception Ex { get; set; }
        string ParsingClass { get; set; }
        object ClientHandle { get; set; }
    }
}
