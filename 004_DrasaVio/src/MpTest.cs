using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace DrasaVio
{
    /// <summary>
    /// The MP test of one Melrolix controller: checks its device info and signature, runs the
    /// bridge steps that the BRIDGE_FLASH_PROGRAM section of DrasaVio.ini (beside the program)
    /// asks for, and ends the log with the summary and the result.
    /// </summary>
    class MpTest
    {
        MelrolixDevice device;
        StreamWriter writer;
        IniFile ini;

        public MpTest (SafeFileHandle handle, StreamWriter writer)
        {
            device = new MelrolixDevice (handle);
            this.writer = writer;
            ini = new IniFile (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "DrasaVio.ini"));
        }

        public void Run ()
        {
            string msg = "";
            bool pass = false;

            writer.WriteLine ("\n[Device Info]");
            if (device.CheckDeviceInfo ()) {
                writer.WriteLine ("Firmware revision " + device.GetFWRevision ());
                pass = new BridgeProtocol (ini, device).RunTask (writer, ref msg);
            } else {
                writer.WriteLine ("Device signature mismatch.");
                msg += "$ Device Info Check FAIL.\n";
            }

            writer.WriteLine ("\n# Summary");
            writer.WriteLine (msg.TrimEnd ('\n'));
            writer.WriteLine ("Result: " + (pass ? "PASS" : "FAIL"));
        }
    }
}
