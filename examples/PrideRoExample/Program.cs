/*
 * Runs one of two command-line modes. The first seeds a FormOptions dialog with three paths and
 * prints the values left in it after the dialog closes. The second compares two files with
 * icdFileComparer and prints the records only in file 1, only in file 2, and those that changed.
 * Flags may appear anywhere in args. Every other argument is taken as a file name, except the
 * value after --map. Exit codes are 0 when done, 1 when the comparison fails and 2 for bad usage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrideRo;

// Compares two SCL files: PrideRoExample <file1> <file2> [--public] [--private] [--templates] [--uronly] [--map modbus.csv]
//                     or: PrideRoExample --options <log folder> <modbus .csv> <UR .cdd>
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        // The options mode needs exactly four arguments with --options first. Any other shape
        // falls through to comparing, where "--options" is dropped as a flag and its paths count
        // as files.
        if (args.Length == 4 && args[0] == "--options")
        {
            using (var form = new FormOptions { logfilepathname = args[1], modbusmappingfile = args[2], urdatadefinitionfile = args[3] })
            {
                // ShowDialog blocks until the form closes, so the three fields printed next hold
                // whatever the user left in them.
                form.ShowDialog();
                Console.WriteLine("log folder: " + form.logfilepathname);
                Console.WriteLine("modbus map: " + form.modbusmappingfile);
                Console.WriteLine("UR data definition: " + form.urdatadefinitionfile);
            }
            return 0;
        }
        // The value after --map does not start with "--", so it lands in this list and is removed
        // below; "a b --map m.csv" gives a, b, m.csv here.
        var files = args.Where(a => !a.StartsWith("--")).ToList();
        if (files.Count < 2)
        {
            Console.Error.WriteLine("usage: PrideRoExample <file1> <file2> [--public] [--private] [--templates] [--uronly] [--map modbus.csv]");
            return 2;
        }
        var prefs = new Preferences
        {
            bpublic = args.Contains("--public"),
            bprivate = args.Contains("--private"),
            btemplates = args.Contains("--templates"),
            buronly = args.Contains("--uronly"),
        };
        Dictionary<uint, string> map = null;
        int m = Array.IndexOf(args, "--map");
        if (m >= 0)
        {
            files.Remove(args[m + 1]);
            // Each line "number,text" becomes one entry keyed by the parsed unsigned first field.
            // Lines with fewer than two comma-separated fields are skipped. A non-numeric first
            // field throws FormatException, and a repeated key throws ArgumentException from
            // ToDictionary.
            map = File.ReadAllLines(args[m + 1]).Select(l => l.Split(',')).Where(f => f.Length >= 2)
                      .ToDictionary(f => uint.Parse(f[0].Trim()), f => f[1].Trim());
        }
        var comparer = new icdFileComparer();
        // On false nothing is printed and the exit code is 1; the dels, added and diffs lists are
        // read only after a successful diff.
        if (!comparer.FileDiff(files[0], files[1], prefs, map))
        {
            return 1;
        }
        foreach (var r in comparer.dels) Console.WriteLine("only in file 1: " + r.details);
        foreach (var r in comparer.added) Console.WriteLine("only in file 2: " + r.details);
        // IED, AccessPoint, Ldevice and Lnode are printed run together with no separator, followed
        // by the data object and its old and new values.
        foreach (var r in comparer.diffs)
            Console.WriteLine("changed: {0}{1}{2}{3} {4}: {5} -> {6}", r.IED, r.AccessPoint, r.Ldevice, r.Lnode, r.DataObj, r.Lvaluesandattributes1, r.Lvaluesandattributes2);
        return 0;
    }
}
