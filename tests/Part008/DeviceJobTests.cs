using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tests.Part007;
using Xunit;

namespace Tests.Part008
{
    /// <summary>
    /// The SelsaTiaGui window's device jobs on the simulated controller and bridge (stubs/hid):
    /// open through the picker, reset, the identity in the status bar.
    /// </summary>
    public class DeviceJobTests : StationFolder
    {
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("HIDSTUB_DEVICES", null);
            base.Dispose();
        }

        /// <summary>Lists the simulated devices from description files in a folder of the test's own (a key given first wins).</summary>
        void Devices(params string[] descriptions)
        {
            string folder = Path.Combine(dir, "devices" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < descriptions.Length; i++)
                File.WriteAllText(Path.Combine(folder, "d" + i + ".hid"), descriptions[i].Replace(' ', '\n') + "\ndevice=zalnoza\nusage=1\nvid=0x2575\npid=0xC300\n");
            Environment.SetEnvironmentVariable("HIDSTUB_DEVICES", folder);
        }

        /// <summary>
        /// Presses Open as a user does: when the modal picker shows, reads its rows, picks the
        /// first one and presses Open (Cancel when it lists none).
        /// </summary>
        static List<string> OpenThroughPicker(Form form)
        {
            var rows = new List<string>();
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Form picker = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "OpenDeviceForm");
                if (picker == null)
                    return;
                Application.Idle -= idle;
                ListView list = MainWindowTests.Get<ListView>(picker, "listViewOpenDevice");
                foreach (ListViewItem item in list.Items)
                    rows.Add(string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text)));
                if (list.Items.Count > 0)
                {
                    list.Items[0].Selected = true;
                    MainWindowTests.Get<Button>(picker, "buttonOpen").PerformClick();
                }
                else
                    MainWindowTests.Get<Button>(picker, "buttonCancel").PerformClick();
            };
            Application.Idle += idle;
            MainWindowTests.Call(form, "OnOpenDeviceClick");
            return rows;
        }

        static string Status(Form form) => MainWindowTests.Get<ToolStripStatusLabel>(form, "StatusMessage").Text;

        [Fact]
        public void OpenDeviceListsTheSimulatedDeviceAndNamesItInTheStatusBar()
        {
            using (Form form = MainWindowTests.Open())
            {
                Assert.Equal("No device", Status(form));
                List<string> rows = OpenThroughPicker(form);
                Assert.Equal(new[] { "ZALNOZA Touch Controller|ZALNOZA|0x2575|0xC300|Port_#0001.Hub_#0002|target ZALNOZA device" }, rows);
                Assert.Equal("ZALNOZA7236 FW 1.2.3.4 Param 0x0105 @ I2C 0x10", Status(form));
            }
        }

        [Fact]
        public void DeviceComboListsThePresentDevicesOpensTheChosenOneAndDropsItWhenUnplugged()
        {
            Devices("serial=P8-combo i2c_address=0x13 model=ZALNOZA7236 product=Panel location=Port_#0003.Hub_#0001", "serial=P8-bridge usage=2 product=Bridge");
            using (Form form = MainWindowTests.Open())
            {
                ComboBox combo = MainWindowTests.Get<ComboBox>(form, "SearchBox");
                Assert.Equal("Panel (Port_#0003.Hub_#0001)", Assert.Single(combo.Items.Cast<object>()).ToString());
                combo.SelectedIndex = 0;
                Assert.Equal("ZALNOZA7236 FW 0.0.0.0 Param 0x0000 @ I2C 0x13", Status(form));

                // The device is unplugged: its description file leaves the folder.
                File.Delete(combo.Items[0].GetType().GetProperty("Path").GetValue(combo.Items[0]).ToString());
                Tests.Part010.TcpTests.Pump(() => combo.Items.Count == 0, "the removal", 5000);
                Assert.Equal("No device", Status(form));
            }
        }

        [Fact]
        public void NoDeviceLeavesNoDeviceAndThePickerMarksLockedOutOnes()
        {
            using (Form form = MainWindowTests.Open())
            {
                Devices();
                Assert.Empty(OpenThroughPicker(form));
                Assert.Equal("No device", Status(form));

                Devices("serial=P8-lock i2c_address=0x11 model=ZALNOZA7236");
                object lockStrip = MainWindowTests.Get<object>(form, "ValueFormat");
                lockStrip.GetType().GetProperty("LockDevice").SetValue(lockStrip, true);
                lockStrip.GetType().GetProperty("Vid").SetValue(lockStrip, "0x1234");
                Assert.EndsWith("|other ZALNOZA device lock by USB VID: 0x1234", Assert.Single(OpenThroughPicker(form)));
            }
        }

        [Fact]
        public void ResetDeviceWaitsForTheControllerWithinTheResetTimeout()
        {
            using (Form form = MainWindowTests.Open())
            {
                Devices("serial=P8-reset i2c_address=0x12 model=ZALNOZA7236 boot_ms=150");
                OpenThroughPicker(form);
                string identity = Status(form);
                Assert.StartsWith("ZALNOZA7236", identity);

                MainWindowTests.Get<CheckBox>(form, "ExportOption").Checked = true;
                MainWindowTests.Get<TextBox>(form, "HostBox").Text = "1000";
                MainWindowTests.Call(form, "OnResetDeviceClick");
                Assert.Equal(identity, Status(form));

                // A timeout shorter than the boot, by the reset command this time.
                MainWindowTests.Get<CheckBox>(form, "ExportOption").Checked = false;
                MainWindowTests.Get<TextBox>(form, "HostBox").Text = "40";
                MainWindowTests.Call(form, "OnResetDeviceClick");
                Assert.Equal("Reset device fail", Status(form));
            }
        }

        [Fact]
        public void IdentityComesFromTheController()
        {
            using (Form form = MainWindowTests.Open())
            {
                Devices("serial=P8-id i2c_address=0x22 model=ZALNOZA9999 firmware=0x02000001 parameter=0x0002");
                OpenThroughPicker(form);
                Assert.Equal("ZALNOZA9999 FW 2.0.0.1 Param 0x0002 @ I2C 0x22", Status(form));

                Devices("serial=P8-boot i2c_address=0x23 bootloader=1");
                OpenThroughPicker(form);
                Assert.Equal("Boot loader @ I2C 0x23", Status(form));
            }
        }
    }
}
