/*
 * One enumeration entry: a name, an integer value and a description.
 */
namespace CalleRia.EgdConfig
{


    public interface IEgdSymbolEnumerationValue
    {
        string Name { get; set; }

        int Val { get; set; }

        string Description { get; set; }
    }
}
