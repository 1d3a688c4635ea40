// Stand-in for the 3rd-party test program that the 007 window's "3rd Party Test" step runs
// (Channels.ThirdPartyTestTask), which is not shipped here.
// Usage: mono ThirdPartyTest.exe [key=value ...] <device> <report>
// <device> is the open controller's path (a description file of the stubs/hid stand-in); each
// key=value argument is checked against the same key of that file. The report has the format the
// step parses: "# Log" lines, "# Summary", one "$" line per failed check, and "Result: PASS|FAIL".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

static class ThirdPartyTest
{
    static int Main(string[] args)
    {
        if (args.Length < 2) { Console.Error.WriteLine("usage: ThirdPartyTest.exe [key=value ...] <device> <report>"); return 2; }
        string device = args[args.Length - 2], report = args[args.Length - 1];
        var log = new List<string> { "ThirdPartyTest " + device };
        var fails = new List<string>();
        var keys = new Dictionary<string, string>();
        if (File.Exists(device))
        {
            foreach (string line in File.ReadAllLines(device).Where(l => l.Contains('=') && !l.StartsWith("#")))
                keys[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            foreach (string check in args.Take(args.Length - 2))
            {
                string key = check.Split('=')[0], want = check.Substring(key.Length).TrimStart('=');
                string got;
                keys.TryGetValue(key, out got);
                bool ok = string.Equals(got, want, StringComparison.OrdinalIgnoreCase);
                log.Add(key + ": " + (got ?? "(none)") + (ok ? " OK" : " NG"));
                if (!ok) fails.Add("$ " + key + " is " + (got ?? "missing") + ", expected " + want);
            }
        }
        else
            fails.Add("$ Invalid device path");
        File.WriteAllLines(report, new[] { "# Third-party test report", "# Log" }.Concat(log).Concat(new[] { "# Summary" }).Concat(fails)
            .Concat(new[] { "Result: " + (fails.Count == 0 ? "PASS" : "FAIL") }));
        return fails.Count == 0 ? 0 : 1;
    }
}
