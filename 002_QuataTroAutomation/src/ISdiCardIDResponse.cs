/*
 * Card identity reply: length, index and total ID count, label, error code, network, I/O state, a
 * serial number held as low and high 32-bit halves, and text fields.
 */
using System;

namespace QuataTro.Automation
{
    public interface ISdiCardIDResponse
    {
        Int32  CardIDLength { get; }
        Int32  Index { get;}
        Int32  TotalNumIDs { get;}
        Int32  Label { get;}
        Int32  ErrorCode { get;set; }
        Int32  Network { get;set; }
        UInt32 IoState { get;}
        UInt32 SerialNumberLow { get; }
        UInt32 SerialNumberHigh { get;}
        String BarCode { get;set; }
        String CatalogNumber { get;set; }
        String Connector { get;set; }
        String FirmwareID { get;set; }
    }
}
