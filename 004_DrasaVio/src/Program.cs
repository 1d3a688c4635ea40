/*
 * Opens the device path from the first argument for shared read/write, writes a header to the log
 * named by the second, and hands the handle and log writer to MpTest.Run; a path that cannot be
 * opened logs a FAIL summary instead.
 */
using System;
using Microsoft.Win32.SafeHandles;
using WindowsHid;
using WinApi;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace DrasaVio
{
    class Program
    {
        public static string GetProductVersion ()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }

        public static string GetProgramName ()
        {
            return Assembly.GetExecutingAssembly().GetName().Name;
        }

        static void Main (string[] args)
        {
            try {
                // Both arguments are required; a missing one throws IndexOutOfRangeException,
                // which the catch below prints to the console before any log exists.
                string devpath = args[0];
                string logpath = args[1];

                // FileMode.Create truncates an existing log. The log opens before the device, so
                // an invalid device path is still recorded.
                using (var file = System.IO.File.Open (logpath, FileMode.Create)) {
                    using (var writer = new StreamWriter(file)) {
                        writer.WriteLine ("# Melrolix MP Test Log");
                        writer.WriteLine ("# Log");
                        writer.WriteLine (GetProgramName () + " v" + GetProductVersion ());

                        // These are the Win32 CreateFile values for read/write access, shared read
                        // and write, and opening an existing object.
                        const uint GENERIC_READ = 0x80000000;
                        const uint GENERIC_WRITE = 0x40000000;
                        const uint FILE_SHARE_READ = 0x00000001;
                        const uint FILE_SHARE_WRITE = 0x00000002;
                        const uint OPEN_EXISTING = 3;
                        const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
                        uint dwDesiredAccess = GENERIC_READ | GENERIC_WRITE;
                        SafeFileHandle handle = new SafeFileHandle(new IntPtr((-1)), false);
                        handle = WinApi.File.CreateFile (devpath, dwDesiredAccess, FILE_SHARE_READ | FILE_SHARE_WRITE,
                                IntPtr.Zero, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);

                        if (!handle.IsInvalid) {
                            MpTest mp_tester = new MpTest (handle, writer);
                            mp_tester.Run ();
                        } else {
                            writer.WriteLine ("\n# Summary");
                            writer.WriteLine ("$ Invalid device path");
                            writer.WriteLine ("Result: FAIL");
                        }

                        // The handle is closed here after Run returns, whether or not it was
                        // valid.
                        handle.Close ();
                    }
                }
            } catch (Exception e) {
                Console.WriteLine (e.ToString ());
            }
        }
    }
}
