using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// Returned from ComponentController.ReadCardIdData
    /// </summary>
    public interface ICardIDResponse
    {
        /// <summary>
        /// Requested index (0 based)
        /// </summary>
        short Index { get; set; }

        /// <summary>
        /// Total Number Card ID records available on this controller
        /// </summary>
        short NumIDs { get; set; }

        /// <summary>
        /// Label assigned from compiler that indicates where this device is installed
        /// </summary>
        short Label { get; set; }

        /// <summary>
        /// within expected range
        /// =0 within a reasonable range
        /// &gt; 0 indicates the SdiCardIDErrors code
        /// out of range
        /// &lt; 0 indicates out of range, -1 indicates Index out of range
        /// </summary>
        short ErrorCode { get; set; }

        /// <summary>
        /// Network addr
        /// </summary>
        short Network { get; set; }
        /// <summary>
        /// State of LIO Out 
        /// </summary>
        byte IoState { get; set; }

        /// <summary>
        /// State of LCNT_O
        /// </summary>
        byte ControlState { get; set; }

        /// <summary>
        /// Lower 4 bytes of the full 6 byte Object ID
        /// </summary>
        UInt32 Snl { get; set; }

        /// <summary>
        /// Upper bytes of the 6 byte serial number
        /// </summary>
        UInt16 Snh { get; set; }

        /// <summary>
        /// Byte 13,14 are not used
        /// </summary>
        UInt16 Unused { get; set; }

        /// <summary>
        /// The ASCII name of the barcode
        /// </summary>
        byte[] BarCode { get; set; }

        /// <summary>
        /// The ASCII name of the catalog number
        /// </summary>
        byte[] CatalogNum { get; set; }

        /// <summary>
        /// The ASCII name of the Connector (AK number)
        /// </summary>
        byte[] Connector { get; set; }

        /// <summary>
        /// The ASCII name of the FirmwareID.   Usually this name is the same as the CatalogNum, but in cases where the FW is 'field downloadable' they will be different.
        /// </summary>
        byte[] FirmwareID { get; set; }

    }
}
