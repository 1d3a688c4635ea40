using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ID2456FirmwareUpdateTool;
using Xunit;

namespace Tests.Part003
{
    // Each update job writes out its package, runs the stand-in MP tool (stubs/003_mptool) and ends on a result page.
    public class UpdateFirmwareTests
    {
        static string ClickAndReadPage(string strHandler)
        {
            using (Main form = new Main())
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                typeof(Main).GetMethod(strHandler, flags).Invoke(form, new object[] { null, EventArgs.Empty });
                return ((Label)typeof(Main).GetField("label_Description", flags).GetValue(form)).Text;
            }
        }

        [Fact]
        public void UpdateOldFW_EndsOnOkPage_WhenToolFlashesController()
        {
            Assert.Equal("Success!", ClickAndReadPage("button_UpdateOldFW_Click"));
        }

        [Fact]
        public void UpdateNewFW_EndsOnFailPage_WhenNoControllerIsConnected()
        {
            string strController = Path.GetTempFileName();
            File.WriteAllText(strController, "Connected=0\n");
            Environment.SetEnvironmentVariable("WDT_CONTROLLER", strController);
            try
            {
                Assert.Equal("Error!", ClickAndReadPage("button_UpdateNewFW_Click"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WDT_CONTROLLER", null);
                File.Delete(strController);
            }
        }
    }
}
