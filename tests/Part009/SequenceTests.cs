using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tests.Part007;
using Xunit;

namespace Tests.Part009
{
    /// <summary>
    /// The window's Run job (007_App): App.Monitor.TestConfig's sequence on the simulated
    /// controller (stubs/hid, model zalnoza), one test item at a time, on a good panel and on a
    /// panel with the fault the item looks for.
    /// </summary>
    public class SequenceTests : StationFolder
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("HIDSTUB_DEVICES", null);
            base.Dispose();
        }

        internal static object Member(object o, string name) =>
            o.GetType().GetProperty(name, All)?.GetValue(o) ?? o.GetType().GetField(name, All).GetValue(o);

        internal static void Set(object o, string name, object value)
        {
            PropertyInfo p = o.GetType().GetProperty(name, All);
            if (p != null) p.SetValue(o, value); else o.GetType().GetField(name, All).SetValue(o, value);
        }

        internal static object Invoke(object o, string name, params object[] args) =>
            o.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);

        internal class Run
        {
            public string Rows, Rate, Log, Folder;
            public bool Closed;
            public bool Passed => Rows.StartsWith("PASS") && !Rows.Contains("FAIL");
        }

        /// <summary>
        /// A simulated panel (lines added to the good one), the window opened on it, only the
        /// setting (a TestConfig property) enabled and set up, then Run as the button runs it.
        /// </summary>
        internal Run RunItem(string faults, string setting, Action<object> setup, Action<Form> window = null, string hid = "")
        {
            string devices = Path.Combine(dir, "dev" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(devices);
            File.WriteAllText(Path.Combine(devices, "panel.txt"), "cd 10\ncs 14\nshort 1000\nopen 500\nraw 1500\nnoise 2\n" + faults.Replace(';', '\n') + "\n");
            File.WriteAllText(Path.Combine(devices, "p.hid"), "device=zalnoza\nusage=1\nvid=0x2575\npid=0xC300\nserial=p9" + (faults + hid).GetHashCode().ToString("X") +
                "\nmodel=ZALNOZA7236\nfirmware=0x01020304\nboot_ms=0\ncharge_short=1\npanel=panel.txt\n" + hid);
            Environment.SetEnvironmentVariable("HIDSTUB_DEVICES", devices);
            using (Form form = MainWindowTests.Open())
            {
                form.Show();
                MainWindowTests.Get<ComboBox>(form, "SearchBox").SelectedIndex = 0;
                object config = Member(form, "CalibrationState");
                foreach (object s in (IEnumerable)Member(config, "Settings"))
                    Invoke(s, "SetEnabled", false);
                foreach (string strip in new[] { "LastScan", "HighLimit", "LowLimit", "ExportTool", "AddressMap", "Uplink", "SensorB", "SensorA" })
                    Strip(form, strip, false);
                object item = Member(config, setting);
                if (Strips.ContainsKey(setting))
                    Strip(form, Strips[setting], true);
                else
                    Invoke(item, "SetEnabled", true);
                setup?.Invoke(item);
                string folder = Path.Combine(dir, "log" + Guid.NewGuid().ToString("N"));
                MainWindowTests.Get<TextBox>(form, "ProfileSource").Text = Path.Combine(folder, "Log_day.txt");
                MainWindowTests.Get<ComboBox>(form, "BaudBox").SelectedIndex = 0;
                MainWindowTests.Get<CheckBox>(form, "FlowOption").Checked = true;
                window?.Invoke(form);
                MainWindowTests.Call(form, "OnRunClick");
                DataGridView grid = MainWindowTests.Get<DataGridView>(form, "Grid");
                return new Run
                {
                    Rows = string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value)),
                    Rate = MainWindowTests.Get<Label>(form, "RateLabel").Text,
                    Log = MainWindowTests.Get<RichTextBox>(form, "RawText").Text,
                    Folder = folder,
                    Closed = form.IsDisposed,
                };
            }
        }

        /// <summary>The window's strips that set the settings of these items when Run starts.</summary>
        static readonly System.Collections.Generic.Dictionary<string, string> Strips = new System.Collections.Generic.Dictionary<string, string>
        {
            { "ShortTest", "LastScan" }, { "LtlDataCheckCd", "HighLimit" }, { "LtlDataCheckCs", "LowLimit" }, { "PenStatusTest", "ExportTool" }, { "SinglePointTest", "AddressMap" },
            { "SmallAreaUniformChk", "Uplink" }, { "DiscoveryTest", "SensorB" }, { "SyncTest", "SensorA" },
        };

        /// <summary>Ticks a strip's test item as a user does (the threshold map strips with a map file).</summary>
        void Strip(Form form, string name, bool on)
        {
            object strip = Member(form, name);
            if (name.EndsWith("Limit"))
                Invoke(strip, "SetL2LTestState", on);
            else if (name == "LastScan")
            {
                Invoke(strip, "SetShortTestEnabled", on);
                Invoke(strip, "SetCdThreshold", 800);
                Invoke(strip, "SetCsThreshold", 800);
            }
            else
                Set(strip, new[] { "SinglePointEnabled", "SmallAreaChecked", "DeltaTestChecked", "TestItemChecked" }.First(p => strip.GetType().GetProperty(p) != null), on);
            if (on && name.StartsWith("Sensor"))
            {
                File.WriteAllText(Path.Combine(dir, "map.csvs"), "");
                Set(strip, "PathText", Path.Combine(dir, "map.csvs"));
            }
        }

        static void Thresholds(object s) { Invoke(s, "SetCdThreshold", (ushort)800); Invoke(s, "SetCsThreshold", (ushort)800); }

        /// <summary>
        /// The short test (with the line-to-line items on the good panel): PASS on a good panel, FAIL with a shorted CD line;
        /// the counters and all logs show it, the PNL log a field per item, a defect per failed item and a SHORT judgement.
        /// </summary>
        [Fact]
        public void ShortTestPassesAGoodPanelAndFailsAShortedOneWithCountersAndLogs()
        {
            string before = null;
            Run good = RunItem("", "ShortTest", Thresholds, f =>
            {
                before = MainWindowTests.Get<Label>(f, "RateLabel").Text;
                Strip(f, "HighLimit", true);
                Strip(f, "LowLimit", true);
            });
            Assert.Equal("0.0% (0)\r\n0.0% (0)\r\n0", before);
            Assert.Equal("PASS Short test|PASS Line to Line data check|PASS Line to Line data check", good.Rows);
            Assert.Equal("100.0% (1)\r\n0.0% (0)\r\n1", good.Rate);
            Assert.Contains("Log_day.txt", Directory.GetFiles(good.Folder).Select(Path.GetFileName));
            Assert.Contains(", PASS, ", File.ReadAllText(Path.Combine(good.Folder, "Log_day.txt")));
            Assert.Single(Directory.GetFiles(Path.Combine(good.Folder, "PASS"), "*.txt"));
            string[] pnl = File.ReadAllLines(Directory.GetFiles(Path.Combine(good.Folder, "PASS"), "*.pnl").Single());
            Assert.EndsWith("^DEFECT_QTY^SHORT_TEST^LINE_TO_LINE_DATA_CHECK^LINE_TO_LINE_DATA_CHECK", pnl[0]);
            Assert.EndsWith("^0^PASS^PASS^PASS", pnl[1]);
            Assert.DoesNotContain(pnl, l => l.StartsWith("DFT_DAT"));

            Run bad = RunItem("short cd 3 100", "ShortTest", Thresholds);
            Assert.Equal("FAIL Short test", bad.Rows);
            Assert.Equal("0.0% (0)\r\n100.0% (1)\r\n1", bad.Rate);
            Assert.Contains("## Cd Short\nPass, Pass, Pass, Fail, Pass,", bad.Log);
            pnl = File.ReadAllLines(Directory.GetFiles(Path.Combine(bad.Folder, "FAIL"), "*.pnl").Single());
            Assert.EndsWith("^DEFECT_QTY^SHORT_TEST", pnl[0]);
            Assert.EndsWith("^1^FAIL", pnl[1]);
            Assert.Equal("SHORT", pnl[1].Split('^')[Array.IndexOf(pnl[0].Split('^'), "TEST_RESULT")]);
            Assert.Equal("DFT_DAT^4^1^SHORT_TEST^***", pnl[3]);
        }
        /// <summary>Thresholds the good panel's values (short 1000, raw 1500) meet.</summary>
        static void Setup(object s)
        {
            if (s.GetType().GetMethod("SetThreshold", All) != null)
                Invoke(s, "SetThreshold", (ushort)800);
            if (s.GetType().GetMethod("SetCdThreshold", All) != null)
                Thresholds(s);
            if (s.GetType().Name == "FrameImageDataCheckConfig")
            {
                Set(s, "RangeCheck", true);
                Set(s, "Min", (ushort)1000);
                Set(s, "Max", (ushort)2000);
            }
        }

        /// <summary>Each test item of the sequence: PASS on the good panel, FAIL on one with the fault it looks for.</summary>
        [Theory]
        [InlineData("CdCsShortTest", "short cs 5 100", "CD CS short test")]
        [InlineData("CdShortTest", "short cd 2 100", "CD short test")]
        [InlineData("CsShortTest", "short cs 9 100", "CS short test")]
        [InlineData("CdOpenTest", "open cd 4 1500", "CD open test")]
        [InlineData("CsOpenTest", "open cs 0 1500", "CS open test")]
        [InlineData("FrameImageDataCheck", "raw 2 3 2500", "Frame image data check")]
        [InlineData("E2EDataCheckCs", "raw 0-9 10-13 1600", "Edge to edge data check")]
        [InlineData("LtlDataCheckCd", "raw 5 0-13 1600", "Line to Line data check")]
        [InlineData("LtlDataCheckCs", "raw 0-9 6 1600", "Line to Line data check")]
        [InlineData("PenStatusTest", "raw 4 6 1600", "Single Point test")]
        [InlineData("SinglePointTest", "raw 3-5 5-7 1700", "Small Area Uniformity Check")]
        [InlineData("SmallAreaUniformChk", "noise 3 4 100", "Delta image check")]
        [InlineData("DiscoveryTest", "pen cd 3 40", "Discovery Test")]
        public void EachItemPassesAGoodPanelAndFailsOneWithItsFault(string setting, string fault, string name)
        {
            Assert.Equal("PASS " + name, RunItem("", setting, Setup).Rows);
            Assert.Equal("FAIL " + name, RunItem(fault, setting, Setup).Rows);
        }

        /// <summary>The sync test scans, but its threshold map (an encrypted *.csvs, key not in the tree) is empty: it fails on the map size.</summary>
        [Fact]
        public void SyncTestScansAndFailsWithoutItsThresholdMap()
        {
            Run run = RunItem("", "SyncTest", null);
            Assert.Equal("FAIL Sync Test", run.Rows);
            Assert.Contains("Scan result and Thold size mismatch.", run.Log);
            string errors = Path.Combine(Path.GetDirectoryName(Assembly.Load("SelsaTiaGui").Location), "MpTool_Error_Log.txt");
            Assert.Contains("TripleDES", File.ReadAllText(errors));
        }

        /// <summary>A controller that refuses the image tests (left in its boot loader): the item fails and the run goes on to its end.</summary>
        [Theory]
        [InlineData("PenStatusTest", "Single Point test")]
        [InlineData("SinglePointTest", "Small Area Uniformity Check")]
        [InlineData("FrameImageDataCheck", "Frame image data check")]
        public void ItemFailsWhenTheControllerRefusesItsImage(string setting, string name)
        {
            Run run = RunItem("", setting, Setup, null, "bootloader=1\n");
            Assert.Equal("FAIL " + name, run.Rows);
            Assert.DoesNotContain(">> Exception", run.Log);
        }

        /// <summary>"Stop If any Fail" ends the sequence at the first failing item; without it every item runs.</summary>
        [Fact]
        public void StopIfAnyFailEndsTheSequenceAtTheFirstFailure()
        {
            Action<Form> withOpenTest(bool stop) => form =>
            {
                Invoke(Member(Member(form, "CalibrationState"), "CdOpenTest"), "SetEnabled", true);
                MainWindowTests.Get<CheckBox>(form, "EnableOption").Checked = stop;
            };
            Assert.Equal("FAIL Short test", RunItem("short cd 3 100", "ShortTest", Thresholds, withOpenTest(true)).Rows);
            Assert.Equal("FAIL Short test|PASS CD open test", RunItem("short cd 3 100", "ShortTest", Thresholds, withOpenTest(false)).Rows);
        }
        /// <summary>With Autorun on, a device that arrives is opened and the sequence runs on it.</summary>
        [Fact]
        public void AutorunTestsADeviceThatArrives()
        {
            Run run = RunItem("", "ShortTest", Thresholds, form =>
            {
                ComboBox combo = MainWindowTests.Get<ComboBox>(form, "SearchBox");
                Set(form, "Link", null);
                MainWindowTests.Get<CheckBox>(form, "VerboseOption").Checked = true;
                // The device is plugged in: a description file of it comes into the folder.
                string path = (string)Member(combo.Items[0], "Path");
                File.Copy(path, Path.ChangeExtension(path, ".2.hid"));
                DataGridView grid = MainWindowTests.Get<DataGridView>(form, "Grid");
                Tests.Part010.TcpTests.Pump(() => grid.Rows.Count > 0, "the autorun", 10000);
                Assert.Equal("PASS Short test", string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value)));
            });
            Assert.Equal("100.0% (2)\r\n0.0% (0)\r\n2", run.Rate);
        }
        /// <summary>The delta check goes back to the mode it found: the items after it still run in measurement mode.</summary>
        [Fact]
        public void ItemsAfterTheDeltaCheckStillMeasure()
        {
            Assert.Equal("PASS Delta image check|PASS Small Area Uniformity Check", RunItem("", "SmallAreaUniformChk", null, form => Strip(form, "AddressMap", true)).Rows);
        }
        /// <summary>"Exit MP Tool": If Pass closes the window after a passing run only, If Finished after any run.</summary>
        [Fact]
        public void ExitRuleClosesTheWindow()
        {
            Action<Form> exit(int rule) => form => MainWindowTests.Get<ComboBox>(form, "IntervalBox").SelectedIndex = rule;
            Assert.False(RunItem("short cd 3 100", "ShortTest", Thresholds, exit(1)).Closed);
            Assert.True(RunItem("", "ShortTest", Thresholds, exit(1)).Closed);
            Assert.True(RunItem("short cd 3 100", "ShortTest", Thresholds, exit(2)).Closed);
        }
    }
}
