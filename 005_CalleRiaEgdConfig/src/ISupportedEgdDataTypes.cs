/*
 * One entry in a profile's list of data types, flagged as supported or not.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;


    public interface ISupportedEgdDataTypes : IHasConfigExtensions
    {
        EgdDataTypes DType { get; }

        string DataType { get; set; }

        bool Supported { get; set; }
    }
}
