using System;
using System.IO;
using System.Linq;
using EgdCfgClientLibrary;

// The local EGD document repository through the library's factory:
//   EgdConfigExample <repository folder> <command> [args]
//   EgdConfigExample http://127.0.0.1:<port> <command> [args]   (through the EGD configuration server)
// commands: put <file> [pid] [overwrite]   (the document type is the file name up to its first '.', e.g. ProducedData.xml)
//           get <pid> <doctype> | delete <pid> <doctype> | delete-device <pid> | summary | backup <zip>
//           unused <pid> | whereused <pid> [variable] | compare <file> <pid>   (the file against the repository's copy)
//           bind <pid> | validate <pid> <doctype>
//           tools register <name> <program> [single] | tools list | tools unregister <name> | tools launch <pid> [args]   (the device's GuiDevice ToolName)
//           device <address:port> <pid>   (the device's active documents; its EGDProfile and GuiDevice come from the repository)
//           aliases [csv]   (symbol table aliases plus a CSV of alias,variable under a header line; kept in <repository>/VariableAliases.xml)
static class Program
{
    const string Usage = "usage: EgdConfigExample <repository folder>|http://127.0.0.1:<port> put <file> [pid] [overwrite] | get <pid> <doctype> | delete <pid> <doctype> | delete-device <pid> | summary | backup <zip> | unused <pid> | whereused <pid> [variable] | compare <file> <pid> | bind <pid> | validate <pid> <doctype> | tools register <name> <program> [single] | tools list | tools unregister <name> | tools launch <pid> [args] | device <address:port> <pid> | aliases [csv]";

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        IEgdCfgClient client = new EgdClassFactory().CreateEgdCfgClient();
        // http://127.0.0.1:<port> works through the EGD configuration server (a temporary local folder mirrors it).
        Uri server;
        client.UseServer = Uri.TryCreate(args[0], UriKind.Absolute, out server) && server.Scheme == "http";
        client.LocalRootDirectory = client.UseServer ? Path.Combine(Path.GetTempPath(), "EgdConfigExample-" + server.Port) : Path.GetFullPath(args[0]);
        if (client.UseServer)
        {
            client.Server.ServerIpAddress = server.Host;
            client.Server.ServerPort = server.Port;
        }
        string result = null;
        // The reports answer through their own LastError.
        Func<bool> isError = client.IsError;
        Func<IConfigStatus> lastError = () => client.LastError;
        switch (args[1])
        {
            case "put":
                // No producer id (or "") takes it from the document's header.
                var rest = args.Skip(3).ToList();
                bool overwrite = rest.Remove("overwrite");
                client.PutFile(DocType(Path.GetFileName(args[2]).Split('.')[0]), rest.FirstOrDefault() ?? "", args[2], overwrite);
                break;
            case "get":
                result = client.GetString(DocType(args[3]), args[2]);
                break;
            case "delete":
                result = client.DeleteFile(DocType(args[3]), args[2]).ToString();
                break;
            case "delete-device":
                result = client.DeleteDevice(args[2]).ToString();
                break;
            case "summary":
                result = client.GetSummary();
                break;
            case "backup":
                // Backup is not on the COM interface: the engine's client class offers it.
                result = ((CalleRia.EgdConfig.EgdCfgClient)client).BackupDocuments(Path.GetFullPath(args[2])).ToString();
                break;
            case "unused":
                IUnusedProducedData unused = new EgdClassFactory().CreateUnusedProducedData();
                unused.GetSingleProducerUnusedProducedData(client, args[2]);
                (isError, lastError, result) = (unused.IsError, () => unused.LastError, unused.XmlUnusedContent);
                break;
            case "whereused":
                IWhereUsedProducedData whereUsed = new EgdClassFactory().CreateWhereUsedProducedData();
                if (args.Length > 3)
                    whereUsed.SingleProducerSingleVariableWhereUsed(client, args[2], args[3]);
                else
                    whereUsed.SingleProducerWhereUsed(client, args[2]);
                (isError, lastError, result) = (whereUsed.IsError, () => whereUsed.LastError, whereUsed.XmlWhereUsed);
                break;
            case "compare":
                // TextDifferences is not on the COM interface: the engine's class offers it.
                var compare = (CalleRia.EgdConfig.CompareConfig)new EgdClassFactory().CreateCompareConfig();
                compare.CompareUsingClient(client, args[2], args[3], DocType(Path.GetFileName(args[2]).Split('.')[0]));
                (isError, lastError, result) = (compare.IsError, () => compare.LastError, compare.Count + " difference(s)\n" + compare.TextDifferences);
                break;
            case "bind":
                IBindConfig bind = new EgdClassFactory().CreateBindConfig();
                bind.BindDocFromServer(client, args[2]);
                (isError, lastError, result) = (bind.IsError, () => bind.LastError, string.Join("\n", bind.ValidationResults().Concat(new[] { bind.ConsumedDocXMLString })));
                break;
            case "validate":
                IValidate validate = new EgdClassFactory().CreateValidate();
                validate.ValidateDocFromServer(client, DocType(args[3]), args[2]);
                (isError, lastError, result) = (validate.IsError, () => validate.LastError,
                    validate.ValidationErrorQty + " error(s), " + validate.ValidationWarningQty + " warning(s)\n" + validate.XmlValidationResults);
                break;
            case "tools":
                IToolSupport tools = new EgdClassFactory().CreateToolSupport();
                if (args[2] == "register")
                    tools.RegisterTool(args[3], Path.GetFullPath(args[4]), args.Contains("single"), Path.GetFileNameWithoutExtension(args[4]));
                else if (args[2] == "unregister")
                    tools.UnRegisterTool(args[3]);
                else if (args[2] == "launch")
                    tools.LaunchToolByProducerID(client, string.Join(" ", args.Skip(4)), args[3]);
                else
                    result = string.Join("\n", tools.GetToolsRegistered().Select(t => t + " " + tools.GetAppPath(t) + (tools.IsSingleInstance(t) ? " (single instance)" : "")));
                (isError, lastError) = (tools.IsError, () => tools.LastError);
                break;
            case "device":
                // The seed address carries the device's configuration port (7937 unless given).
                string[] hostPort = args[2].Split(':');
                var seed = new CalleRia.EgdConfig.EgdIPAddress("", hostPort[0]) { ConfigurationPort = hostPort.Length > 1 ? uint.Parse(hostPort[1]) : 7937 };
                var device = new CalleRia.EgdConfig.EgdDevice();
                using (var deviceClient = new CalleRia.EgdConfig.EgdHttpDeviceClient { Active = true })
                    foreach (EgdConfigDocType docType in new[] { EgdConfigDocType.GuiDevice, EgdConfigDocType.EGDProfile, EgdConfigDocType.ProducedData, EgdConfigDocType.ConsumedData, EgdConfigDocType.SymbolTable })
                    {
                        IConfigStatus status = deviceClient.GetDocFromDevice(docType, uint.Parse(args[3]), null, (CalleRia.EgdConfig.IEgdRepositoryReader)client, false, seed);
                        Console.WriteLine(docType + ": " + (status.ErrorCode == ConfigStatusCode.Success ? "\n" + deviceClient.ReturnXml : status.ErrorCode + " " + status.DebugMsg));
                        if (status.ErrorCode == ConfigStatusCode.Success)
                            device[docType] = deviceClient.ReturnObject;
                    }
                result = "device " + device.Name + " (" + device.ProducerId + ")";
                break;
            case "aliases":
                var aliases = new QuataTro.Util.VariableAliasDictionary((CalleRia.EgdConfig.IEgdRepositoryReader)client, null, false,
                    Path.Combine(client.LocalRootDirectory, QuataTro.Util.VariableAliasDictionary.VariableAliasesXmlFileName), false);
                if (args.Length > 2)
                    aliases.PathToAdditionalAliasesCsv = Path.GetFullPath(args[2]);
                result = string.Join("\n", aliases.GetAliases().Select(a => a.Key + " -> " + a.Value)
                    .Concat(aliases.Duplicates.Select(d => "duplicate " + d.AliasName + ": " + string.Join(", ", d.ParentVariables))));
                isError = () => false;   // a device without a symbol table is skipped, not an error
                break;
            default:
                Console.Error.WriteLine(Usage);
                return 2;
        }
        Console.WriteLine("LastError: " + (isError() ? lastError().ErrorCode + " (" + (int)lastError().ErrorCode + ") " + lastError().DebugMsg : "none"));
        if (result != null)
            Console.WriteLine(result);
        return isError() ? 1 : 0;
    }

    static EgdConfigDocType DocType(string name)
    {
        return (EgdConfigDocType)Enum.Parse(typeof(EgdConfigDocType), name, true);
    }
}
