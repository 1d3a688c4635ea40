using System;
using System.Windows.Forms;

namespace ID2456FirmwareUpdateTool
{
    /// <summary>
    /// Provides the entry point of the application.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before any control is created, so controls pick up visual styles.
            Application.EnableVisualStyles();
            // Throws if called after the first window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
