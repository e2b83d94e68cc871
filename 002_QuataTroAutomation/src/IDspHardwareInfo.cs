/*
 * Exposes a processor card's serial number, bar code number and catalog number. The ReadOnly
 * attributes mark them read-only to designers such as a property grid, although each property has
 * a setter.
 */
using System.ComponentModel;

namespace QuataTro.Automation
{
    public interface IDspHardwareInfo
    {
        [ReadOnly(true), Description("This is the serial number of the processor card.")]
        long SerialNumber {get; set;}

        [ReadOnly(true), Description("This bar code number uniquely identifies the product.")]
        string BarCodeNumber {get; set;}

        [ReadOnly(true), Description("The controller's Corvane catalog number.")]
        string CatalogNumber { get; set; }
    }
}
