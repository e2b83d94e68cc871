/*
 * One validation message, tagged with producer, exchange and variable, and marked as warning or
 * not.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdValidationResultDotNet
    {
        string Message { get; }

        uint ProducerId { get; }

        uint ExchangeId { get; }

        string VariableName { get; }

        bool IsWarning { get; }
    }
}
