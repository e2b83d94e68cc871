/*
 * Load takes a simulation configuration file path and returns a success flag. The other methods
 * take a model name, as listed in ModelNames, and return its IP address, subnet mask, network,
 * model type, variables keyed by name, minimum period and protocol.
 */
using System.Collections.Generic;
using System.Net;

namespace QuataTro.Automation
{
    public interface ISimulationConfigInfo
    {
        bool Load(string filePath);

        string FilePath { get; }

        List<string> ModelNames { get; }

        IPAddress GetIPAddress(string modelName);

        IPAddress GetSubnetMask(string modelName);

        string GetNetworkName(string modelName);

        ModelType GetModelType(string modelName);

        IDictionary<string, IVariable> GetVariables(string modelName);

        int GetMinimumPeriod(string modelName);

        string GetProtocol(string modelName);
    }
}
