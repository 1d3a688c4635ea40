using System;
using System.IO;
using System.Linq;
using LogFormat;
using Xunit;

namespace Tests.LogFormatTests
{
    public class LogPnlTests
    {
        [Fact]
        public void ContentLineWithDefectsAddsResultSubValuesAndNumberedDefects()
        {
            LogPnl.ContentToPnl(">> CD Open(Max:10;Min 2), FAIL: 3 ~ 5, 7", 0, "", "", "",
                out int cnt, out string inf, out string data, out string dft);

            Assert.Equal("^CD_OPEN^CD_OPEN_MAX^CD_OPEN_MIN_2", inf);
            Assert.Equal("^FAIL^10^***", data);
            Assert.Equal(2, cnt);
            Assert.Equal("DFT_DAT^4^1^CD_OPEN^3_5\r\nDFT_DAT^4^2^CD_OPEN^7\r\n", dft);
        }

        [Fact]
        public void ContentLineWithoutDefectsAddsOnlyItsResult()
        {
            LogPnl.ContentToPnl(">> Short Test, BYPASS", 4, "^A", "^PASS", "D", out int cnt, out string inf, out string data, out string dft);
            Assert.Equal(("^A^SHORT_TEST", "^PASS^BYPASS", "D", 4), (inf, data, dft, cnt));

            LogPnl.ContentToPnl(">> Noise Test, FAIL", 4, "", "", "", out cnt, out inf, out data, out dft);
            Assert.Equal(("^FAIL", "DFT_DAT^4^5^NOISE_TEST^***\r\n", 5), (data, dft, cnt));

            LogPnl.ContentToPnl("no marker here", 1, "i", "d", "f", out cnt, out inf, out data, out dft);
            Assert.Equal(("i", "d", "f", 1), (inf, data, dft, cnt));
        }

        [Fact]
        public void UpdateWifLineWithoutSeparatorAddsNothing()
        {
            LogPnl.ContentToPnl(">> Update Wif, Get Log FAIL", 1, "i", "d", "f", out int cnt, out string inf, out string data, out string dft);
            Assert.Equal(("i", "d", "f", 1), (inf, data, dft, cnt));
        }

        [Fact]
        public void TitleCountsFieldsAndMarksNoItemRuns()
        {
            LogPnl.LogTitle("Log_20261218_101010", ">> CD Open, PASS", "", "fw 1.2", "wt0031", 0, 39, 0, 23, 0,
                "^CD_OPEN", "^PASS", "", out string inf, out string data, out string dft, "OK");

            Assert.Equal("PNL_INF^FIELD_COUNT^IP_ADDR^PANEL_ID^DATE_TIME^TEST_RESULT^TEST_COMPLETED^FW_ID^XMLS_ID^CS_RANGE^CD_RANGE^DEFECT_QTY^CD_OPEN\r\n", inf);
            Assert.StartsWith("PNL_DAT^12^", data);
            Assert.EndsWith("^***^261218_101010^OK^YES^FW_1_2^WT0031^0_39^0_23^0^PASS\r\n", data);
            Assert.Equal("DFT_INF^FIELD_COUNT^DEFECT_NO^DEFECT_NAME^DEFECT_DATA\r\n", dft);

            LogPnl.LogTitle("x", "No items are tested. <<", "P1", "", "", 0, 0, 0, 0, 0, "", "", "", out inf, out data, out dft);
            Assert.Contains("^P1^X^NG^NO^", data);
        }
    }

    public class ResultOfPnlTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "pnl" + Guid.NewGuid().ToString("N"));
        readonly string oldDir = Environment.CurrentDirectory;

        public ResultOfPnlTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void JudgeFollowsPriorityOrderAndAppendsToLogPnl()
        {
            var r = new ResultOfPNL();
            Assert.Equal("GOOD", r.JudgeTestResultOfPNL("P0"));

            r.ResultOfDrawCheck = ResultOfPNL.DrawCheck.TouchAbnormal;
            r.ResultOfConnectionFailure = ResultOfPNL.ConnectionFailure.INTAbnormal;
            Assert.Equal("TCH_FAIL", r.JudgeTestResultOfPNL("P1"));

            r.ResultOfOpen = ResultOfPNL.Open.OneOpen;
            Assert.Equal("ONE_OPEN", r.JudgeTestResultOfPNL("P2"));
            r.ResultOfShort = ResultOfPNL.Short.Short;
            Assert.Equal("OPEN_SHORT", r.JudgeTestResultOfPNL("P3"));

            r.ResultOfFWCheck = ResultOfPNL.FWCheck.Abnormal;
            Assert.Equal("FW_FAIL", r.JudgeTestResultOfPNL("P4"));

            var lines = File.ReadAllLines("LogPNL.txt");
            Assert.Equal(10, lines.Length);
            Assert.EndsWith(" p : P4 r : FW_FAIL", lines.Last());
            Assert.EndsWith(" OneOpen,Short,Normal,INTAbnormal,Abnormal,Normal,Normal,Normal,Normal,Normal,TouchAbnormal,Normal", lines[8]);
        }
    }
}
