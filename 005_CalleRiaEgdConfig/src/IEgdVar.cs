namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    /// <summary>
    /// Members shared by produced and consumed variables.
    /// </summary>
    public interface IEgdVar : IHasConfigExtensions
    {
        string Name { get; }

        EgdDataTypes DType { get; set; }

        /// <summary>
        /// Must be a Data type defined in the EGD version 3.03 spec
        /// </summary>
        string DataType { get; set; }

        int Length { get; set; }

        /// <summary>
        /// NumBits is derived from the type and length and can't be set.
        /// </summary>
        int NumBits { get; }

        string Address { get; set; }

        bool Writable { get; set; }

        /// <summary>
        /// Offsets in the exchange data for the value and its health flag.
        /// </summary>
        int ValueOffset { get; set; }

        int HealthOffset { get; set; }

        uint ProducerId { get; }

        uint ExchangeId { get; }
    }
}
