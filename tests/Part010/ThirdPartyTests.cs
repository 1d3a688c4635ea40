using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Tests.Part007;
using Xunit;

namespace Tests.Part010
{
    /// <summary>The 3rd-party test step: the strip's program (stubs/thirdparty) on the open device, its report read back.</summary>
    public class ThirdPartyTests : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(ThirdPartyTests).Assembly.Location);
        readonly string dir = Path.Combine(Path.GetTempPath(), "p10-" + Guid.NewGuid().ToString("N"));

        public ThirdPartyTests()
        {
            Directory.CreateDirectory(dir);
            Assembly.Load("SelsaTiaGui").GetType("SelsaTiaGui.Program").GetField("gdh", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Path.Combine(dir, "station.ini"));
        }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>Presses Run; the 3rd-party step's grid row (PASS / FAIL).</summary>
        static string Run(Form form)
        {
            MainWindowTests.Call(form, "OnRunClick");
            foreach (DataGridViewRow row in MainWindowTests.Get<DataGridView>(form, "Grid").Rows)
                if ((string)row.Cells[1].Value == "3rd Party Test")
                    return (string)row.Cells[0].Value;
            return null;
        }

        [Fact]
        public void ProgramChecksTheOpenDeviceAndItsReportGivesTheVerdict()
        {
            using (Form form = MainWindowTests.Open())
            {
                MainWindowTests.Get<ComboBox>(form, "SearchBox").SelectedIndex = 0;
                // The sequence's own test items are off: only the station steps run.
                object sequence = MainWindowTests.Get<object>(form, "CalibrationState");
                foreach (PropertyInfo item in sequence.GetType().GetProperties())
                    item.PropertyType.GetMethod("SetEnabled")?.Invoke(item.GetValue(sequence), new object[] { false });
                object strip = MainWindowTests.Get<object>(form, "Device");
                strip.GetType().GetProperty("ThirdPartyChecked").SetValue(strip, true);
                strip.GetType().GetProperty("ExeFile").SetValue(strip, Path.Combine(Bin, "ThirdPartyTest.exe"));
                strip.GetType().GetProperty("Args").SetValue(strip, "device=zalnoza serial=ZT-0002");

                Assert.Equal("FAIL", Run(form));
                string log = MainWindowTests.Get<RichTextBox>(form, "RawText").Text;
                Assert.Contains(">> 3rd Party Test(ThirdPartyTest), FAIL", log);
                Assert.Contains("$ serial is ZT-0001, expected ZT-0002", log);
                Assert.Contains("device: zalnoza OK", log);

                strip.GetType().GetProperty("Args").SetValue(strip, "serial=ZT-0001");
                Assert.Equal("PASS", Run(form));
            }
        }
    }
}
