using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SelsaTiaGui
{
    internal static class Program
    {
        /// <summary>The main window, set before it runs; the setting strips report errors to it.</summary>
        internal static App.Monitor.MainForm MainForm;

        /// <summary>USB location the device picker locks to; null leaves every location open.</summary>
        internal static string LockedUsbLocation;

        /// <summary>Milliseconds to wait after a device is opened ("Con. Delay").</summary>
        internal static int OpenDelay;

        /// <summary>The station INI beside the program.</summary>
        internal static string StationIniPath = Path.ChangeExtension(Application.ExecutablePath, ".ini");

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm = new App.Monitor.MainForm();
            Application.Run(MainForm);
        }

        internal static App.Monitor.MainForm GetMainForm()
        {
            return MainForm;
        }

        /// <summary>The program icon.</summary>
        internal static Icon LoadAppIcon()
        {
            return new Icon(typeof(Program).Assembly.GetManifestResourceStream("SelsaTiaGui.Resources.App.ico"));
        }

        /// <summary>The dialogs' font.</summary>
        internal static Font CreateDialogFont()
        {
            return new Font("Tahoma", 8.25f);
        }
    }
}
