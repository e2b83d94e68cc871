using System;
using System.IO;
using System.Linq;
using EgdCfgClientLibrary;

// The local EGD document repository through the library's factory:
//   EgdConfigExample <repository folder> <command> [args]
// commands: put <file> [pid] [overwrite]   (the document type is the file name up to its first '.', e.g. ProducedData.xml)
//           get <pid> <doctype> | delete <pid> <doctype> | delete-device <pid> | summary | backup <zip>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: EgdConfigExample <repository folder> put <file> [pid] [overwrite] | get <pid> <doctype> | delete <pid> <doctype> | delete-device <pid> | summary | backup <zip>");
            return 2;
        }
        IEgdCfgClient client = new EgdClassFactory().CreateEgdCfgClient();
        client.UseServer = false;
        client.LocalRootDirectory = Path.GetFullPath(args[0]);
        string result = null;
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
            default:
                Console.Error.WriteLine("unknown command " + args[1]);
                return 2;
        }
        Console.WriteLine("LastError: " + (client.IsError() ? client.LastErrorCode + " (" + (int)client.LastErrorCode + ") " + client.LastError.DebugMsg : "none"));
        if (result != null)
            Console.WriteLine(result);
        return client.IsError() ? 1 : 0;
    }

    static EgdConfigDocType DocType(string name)
    {
        return (EgdConfigDocType)Enum.Parse(typeof(EgdConfigDocType), name, true);
    }
}
