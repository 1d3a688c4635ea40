using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Tests.Part001;
using Tests.Part007;
using Xunit;

namespace Tests.Part010
{
    /// <summary>The station's drawing tests: 001_Drawing's forms in the run, on the stand-in panel (stubs/drawing).</summary>
    public class DrawingTests : StationFolder
    {
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("DRAWING_TRACK", null);
            base.Dispose();
        }

        [Fact]
        public void FormsRunWithTheStationSettingsAndTheirRetMsgIsTheResult()
        {
            File.WriteAllText(ini, "[Parameters]\r\nStopDrawTestIfFail=0\r\nDrawing=1\r\nDrawing_TimeLimit=1\r\nTenFingersTest=1\r\nTenFingersTest_AtLeast=7\r\nTenFingersTest_TimeLimit=3\r\n");
            var fingers = new double[7][];
            for (int i = 0; i < 7; i++)
                fingers[i] = new[] { 0.1 + 0.08 * i, 0.5 };
            Environment.SetEnvironmentVariable("DRAWING_TRACK", new Track().Touch(fingers, fingers, 5).Save());
            using (Form form = MainWindowTests.Open())
            {
                ThirdPartyTests.OnlyStationSteps(form);
                var rows = ThirdPartyTests.Run(form);
                Assert.Equal("FAIL", rows["Drawing Test"]);
                Assert.Equal("PASS", rows["Ten Fingers Test"]);
                Assert.Contains(">> Drawing Test, FAIL: FAIL (Time is up.)", MainWindowTests.Get<RichTextBox>(form, "RawText").Text);

                // "Stop DrawTest If any Fail": the tests after a failed one are not shown.
                MainWindowTests.Get<CheckBox>(form, "LoggingOption").Checked = true;
                Assert.False(ThirdPartyTests.Run(form).ContainsKey("Ten Fingers Test"));
            }
        }
    }
}
