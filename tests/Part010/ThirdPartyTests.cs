using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Tests.Part007;
using Xunit;

namespace Tests.Part010
{
    /// <summary>The 3rd-party test step: the strip's program (stubs/thirdparty) on the open device, its report read back.</summary>
    public class ThirdPartyTests : StationFolder
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(ThirdPartyTests).Assembly.Location);
        /// <summary>Opens the simulated device and turns the sequence's own test items off, so a run has only the station steps.</summary>
        internal static void OnlyStationSteps(Form form)
        {
            MainWindowTests.Get<ComboBox>(form, "SearchBox").SelectedIndex = 0;
            object sequence = MainWindowTests.Get<object>(form, "CalibrationState");
            foreach (PropertyInfo item in sequence.GetType().GetProperties())
                item.PropertyType.GetMethod("SetEnabled")?.Invoke(item.GetValue(sequence), new object[] { false });
        }

        /// <summary>Presses Run; the grid rows as verdict by name.</summary>
        internal static Dictionary<string, string> Run(Form form)
        {
            MainWindowTests.Call(form, "OnRunClick");
            var rows = new Dictionary<string, string>();
            foreach (DataGridViewRow row in MainWindowTests.Get<DataGridView>(form, "Grid").Rows)
                rows[(string)row.Cells[1].Value] = (string)row.Cells[0].Value;
            return rows;
        }

        [Fact]
        public void ProgramChecksTheOpenDeviceAndItsReportGivesTheVerdict()
        {
            using (Form form = MainWindowTests.Open())
            {
                OnlyStationSteps(form);
                object strip = MainWindowTests.Get<object>(form, "Device");
                strip.GetType().GetProperty("ThirdPartyChecked").SetValue(strip, true);
                strip.GetType().GetProperty("ExeFile").SetValue(strip, Path.Combine(Bin, "ThirdPartyTest.exe"));
                strip.GetType().GetProperty("Args").SetValue(strip, "device=zalnoza serial=ZT-0002");

                Assert.Equal("FAIL", Run(form)["3rd Party Test"]);
                string log = MainWindowTests.Get<RichTextBox>(form, "RawText").Text;
                Assert.Contains(">> 3rd Party Test(ThirdPartyTest), FAIL", log);
                Assert.Contains("$ serial is ZT-0001, expected ZT-0002", log);
                Assert.Contains("device: zalnoza OK", log);

                strip.GetType().GetProperty("Args").SetValue(strip, "serial=ZT-0001");
                Assert.Equal("PASS", Run(form)["3rd Party Test"]);
            }
        }
    }
}
