using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.Part004
{
    // Runs DrasaVio.exe as a user does, on the simulated Melrolix controllers (stubs/hid) described
    // by the .dev files here; DrasaVio.ini beside the exe points at Bridge.bin in this folder.
    public class DrasaVioTests
    {
        static readonly string Root = Path.GetFullPath (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        static readonly string Data = Path.Combine (Root, "tests", "Part004");

        static string Run (string args, out string log)
        {
            string logpath = Path.Combine (Path.GetTempPath (), "drasavio-" + Guid.NewGuid () + ".log");
            var psi = new ProcessStartInfo ("mono", "\"" + Path.Combine (Root, "004_DrasaVio/bin/Release/net48/DrasaVio.exe") + "\" " + args.Replace ("LOG", "\"" + logpath + "\"")) {
                WorkingDirectory = Data, UseShellExecute = false, RedirectStandardOutput = true,
            };
            using (var p = Process.Start (psi)) {
                string output = p.StandardOutput.ReadToEnd ();
                p.WaitForExit ();
                log = File.Exists (logpath) ? File.ReadAllText (logpath) : null;
                File.Delete (logpath);
                return output;
            }
        }

        [Fact]
        public void GoodDeviceProgramsVerifiesAndPasses ()
        {
            Run ("good.dev LOG", out string log);
            Assert.StartsWith ("# Melrolix MP Test Log\n# Log\nDrasaVio v", log);
            Assert.Contains ("Program finished. (checksum 0x", log);
            Assert.EndsWith ("# Summary\n$ Bridge Flash Program PASS.\n$ Bridge Flash Verify PASS.\n$ Bridge Firmware Version: STM32v1.05\nResult: PASS\n", log);
        }

        [Fact]
        public void SignatureMismatchFailsBeforeTheBridge ()
        {
            Run ("badsig.dev LOG", out string log);
            Assert.DoesNotContain ("[Program Bridge Firmware]", log);
            Assert.EndsWith ("# Summary\n$ Device Info Check FAIL.\nResult: FAIL\n", log);
        }

        [Fact]
        public void BridgeImageThatDoesNotProgramFailsVerify ()
        {
            Run ("fault.dev LOG", out string log);
            Assert.Contains ("Program Flash failed.", log);
            Assert.Contains ("Bridge is not App mode.", log);
            Assert.EndsWith ("$ Bridge Flash Program FAIL.\n$ Bridge Flash Verify FAIL.\n$ Bridge Firmware Version: STM32v1.05-(Boot)\nResult: FAIL\n", log);
        }

        [Fact]
        public void InvalidPathWritesAFailSummary ()
        {
            Run ("no-such.dev LOG", out string log);
            Assert.EndsWith ("\n# Summary\n$ Invalid device path\nResult: FAIL\n", log);
        }

        [Fact]
        public void MissingArgumentPrintsTheErrorAndWritesNoLog ()
        {
            string output = Run ("LOG", out string log);
            Assert.Contains ("IndexOutOfRangeException", output);
            Assert.Null (log);
        }
    }
}
