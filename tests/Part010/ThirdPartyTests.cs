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

        /// <summary>Runs the window's steps after the test items; each step's (name, verdict, message).</summary>
        internal static List<Tuple<string, bool, string>> StepsAfter(Form form)
        {
            var rows = new List<Tuple<string, bool, string>>();
            Action<string, bool, string> report = (n, ok, m) => rows.Add(Tuple.Create(n, ok, m));
            form.GetType().GetMethod("RunStationSteps", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { false, report });
            return rows;
        }

        [Fact]
        public void ProgramChecksTheOpenDeviceAndItsReportGivesTheVerdict()
        {
            using (Form form = MainWindowTests.Open())
            {
                MainWindowTests.Get<ComboBox>(form, "SearchBox").SelectedIndex = 0;
                object strip = MainWindowTests.Get<object>(form, "Device");
                strip.GetType().GetProperty("ThirdPartyChecked").SetValue(strip, true);
                strip.GetType().GetProperty("ExeFile").SetValue(strip, Path.Combine(Bin, "ThirdPartyTest.exe"));
                strip.GetType().GetProperty("Args").SetValue(strip, "device=zalnoza serial=ZT-0002");

                var rows = StepsAfter(form);
                Assert.Equal("3rd Party Test", rows[0].Item1);
                Assert.False(rows[0].Item2);
                Assert.Contains(">> 3rd Party Test(ThirdPartyTest), FAIL", rows[0].Item3);
                Assert.Contains("$ serial is ZT-0001, expected ZT-0002", rows[0].Item3);
                Assert.Contains("device: zalnoza OK", rows[0].Item3);

                strip.GetType().GetProperty("Args").SetValue(strip, "serial=ZT-0001");
                Assert.True(StepsAfter(form)[0].Item2);
            }
        }
    }
}
