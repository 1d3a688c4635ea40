using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Part006
{
    public class SocketClientTests
    {
        [Fact]
        public void B3TakesIdAndRunFromTheLineAndReportsTheResult()
        {
            int port = Station.FreePort();
            using (var st = new Station(0, c => { c.tbIp.Text = "127.0.0.1"; c.txtBoxPort.Text = port.ToString(); c.tbName1.Text = "N1"; }))
            {
                st.StartLine("b3.script", port);
                st.UntilRecord("# listening");
                st.Click("btnConnect");
                st.UntilTold("SYVOTIX_Trans=Run");
                // The host window has run its test and reports the result through the form.
                st.Ui(c => { c.rtbTxMsg.Text = "ICTPRTR,C,,,1,TP1,0"; c.ThdTcpSndMsg(); });
                st.UntilRecord("# end");

                Assert.Equal(new[] { "SYVOTIX_Trans=TcpIpSave", "SYVOTIX_Trans=IdNum", "SYVOTIX_Trans=Run" }, st.Told);
                Assert.Equal("ID0001", st.Ui(c => c.tbId1.Text));
                string[] rec = st.Record;
                Assert.Contains("< ICTPNR,C,0,", rec);
                Assert.Contains("< ICTPONOFF,C,0,,N1,", rec);
                Assert.Contains("< ICTPRTR,C,,,1,TP1,0", rec);
                Assert.DoesNotContain(rec, l => l.StartsWith("!"));
            }
        }

        [Fact]
        public void B8FgCodeLoadsTheInisFileByFtpBeforeTellingTheHost()
        {
            int port = Station.FreePort(), ftp = Station.FreePort();
            string inis = Path.Combine(Path.GetTempPath(), "MP_Tool_FTP.inis");
            using (var st = new Station(1, c => {
                c.tbIp.Text = c.tbInisFtpAddr.Text = "127.0.0.1"; c.txtBoxPort.Text = port.ToString();
                c.tbInisFtpPort.Text = ftp.ToString(); c.tbName2.Text = "N2";
            }))
            {
                Directory.CreateDirectory(Path.Combine(st.Dir, "ftp", "inis"));
                File.WriteAllText(Path.Combine(st.Dir, "ftp", "inis", "FG001"), "[Parameters]\r\nDeviceType=3\r\n");
                st.StartLine("b8.script", port, ftp, Path.Combine(st.Dir, "ftp"));
                st.UntilRecord("# listening");
                st.Click("btnConnect");
                st.UntilRecord("# end");

                Assert.Equal(new[] { "SYVOTIX_Trans=TcpIpSave", "SYVOTIX_Trans=FgCode" }, st.Told);
                Assert.Equal("FG001", st.Ui(c => c.tbFgCode.Text));
                Assert.Equal("[Parameters]\r\nDeviceType=3\r\n", File.ReadAllText(inis));
                Assert.Contains("< ICTPNR,C,0,,FG001,N2", st.Record);
                Assert.DoesNotContain(st.Record, l => l.StartsWith("!"));
            }
        }

        [Fact]
        public void ResultReportIsAnsweredWithType06()
        {
            byte[] report = new SYVOTIX_CellTest.ICTestResultEventReportCommand { EQPType = "E", ICUnit = "1", PanelID = "PANEL0001", Count = "000" }.GetCommandInByteArray();
            Assert.Equal("P2106", System.Text.Encoding.UTF8.GetString(SYVOTIX_CellTest.GetAckInByteArray(report), 1, 5));
        }

        [Fact]
        public void FtpQueryShowsReadyOnlyWhenTheServerTakesTheLogin()
        {
            int ftp = Station.FreePort();
            using (var st = new Station(0, c => { c.tbInisFtpAddr.Text = "127.0.0.1"; c.tbInisFtpPort.Text = ftp.ToString(); }))
            {
                Directory.CreateDirectory(Path.Combine(st.Dir, "ftp", "inis"));
                st.StartLine("ftp.script", ftp, Path.Combine(st.Dir, "ftp"));
                st.UntilRecord("# ftp on");
                st.Ui(c => c.cbFtpInis.Checked = true);
                Station.Until(() => st.Text("lbInisFtpOk") == "Ready", "FTP Ready");

                st.Ui(c => c.tbInisFtpPassWd.Text = "wrong");
                st.Ui(c => c.GetType().GetMethod("FtpQuery_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(c, new object[] { null, null }));
                Station.Until(() => st.Text("lbInisFtpOk") == "NG", "FTP NG");
                Assert.Contains("ftp LIST", st.Record.Select(l => l.Split(' ').Take(2).Aggregate((a, b) => a + " " + b)));
            }
        }

        [Fact]
        public void IxlatixRunsOnTheLinesCommandAndAnswersWithTheStationStatus()
        {
            int port = Station.FreePort();
            using (var st = new Station(2, c => { c.tbIp.Text = "127.0.0.1"; c.txtBoxPort.Text = port.ToString(); }))
            {
                st.StartLine("ixlatix.script", port);
                st.UntilRecord("# listening");
                st.Click("btnConnect");
                st.UntilTold("SYVOTIX_Trans=Run");
                // The host window finished its test: it is ready again and sets its status.
                st.Ui(c => { c.status = "PASS"; c.MainFormRdy = true; });
                st.UntilTold("SYVOTIX_Trans=Close");
                st.UntilRecord("# end");

                Assert.Equal("QR12345", st.Ui(c => c.tbId1.Text));
                string[] rec = st.Record;
                // The stand-in builds its frames itself; the ON frame equals the form's fixed one.
                Assert.Contains("> FF FF FF FF 0A 00 20 03 38 5A", rec);
                Assert.Contains(rec, l => l.StartsWith("< FF FF FF FF 0F 00 20 11 00 50 41 53 53 "));
                Assert.DoesNotContain(rec, l => l.StartsWith("!") || l.Contains("bad frame"));
            }
        }

        [Fact]
        public void IxlatixKeepsTheLastFrameShownWhenTheLineHostCloses()
        {
            var line = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            line.Start();
            using (var st = new Station(2, c => { c.tbIp.Text = "127.0.0.1"; c.txtBoxPort.Text = ((System.Net.IPEndPoint)line.LocalEndpoint).Port.ToString(); }))
            {
                st.Click("btnConnect");
                using (var host = line.AcceptSocket())
                    host.Send(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x05 });
                Station.Until(() => st.Text("rtbRxMsg") != "", "frame shown");
                string shown = st.Text("rtbRxMsg");
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(shown, st.Text("rtbRxMsg"));
            }
            line.Stop();
        }

        /// <summary>
        /// before: 1, the form was connected by the text protocol first; 2, ten clients came, and
        /// the listener was released and started again; 3, ten clients came and went; 4, the
        /// listen port was mistyped, and the notice was closed and the port mended.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void CellTestRecontactsOnDefectsThenReportsAndRaisesTheAlarm(int before)
        {
            int port = Station.FreePort();
            var text = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            text.Start();
            using (var st = new Station(before == 1 || before == 4 ? 0 : 3, c => {
                c.txtBoxListenPort.Text = before == 4 ? "70000" : port.ToString();
                c.tbIp.Text = "127.0.0.1"; c.txtBoxPort.Text = ((System.Net.IPEndPoint)text.LocalEndpoint).Port.ToString();
            }))
            {
                if (before == 1)
                {
                    st.Click("btnConnect");
                    st.Ui(c => c.cmbTcpProtVer.SelectedIndex = 3);
                    st.Click("btnListen");
                }
                if (before == 4)
                {
                    st.Ui(c => c.cmbTcpProtVer.SelectedIndex = 3);
                    st.CloseNextBox("Notice");
                    st.Click("btnListen");
                    st.Ui(c => c.txtBoxListenPort.Text = port.ToString());
                    st.Click("btnListen");
                }
                var clients = new System.Collections.Generic.List<System.Net.Sockets.TcpClient>();
                for (int i = 1; (before == 2 || before == 3) && i <= 10; i++)
                {
                    clients.Add(new System.Net.Sockets.TcpClient("127.0.0.1", port));
                    Station.Until(() => st.Text("lblStatus").StartsWith("(#" + (before == 2 ? i : 1) + ")"), "client " + i);
                    if (before == 3)
                    {
                        clients[i - 1].Close();
                        System.Threading.Thread.Sleep(200);
                    }
                }
                if (before == 2)
                {
                    st.Click("btnRelease");
                    st.Click("btnListen");
                }
                clients.ForEach(c => c.Close());
                text.Stop();
                st.StartLine("celltest.script", port);
                for (int run = 1; run <= 2; run++)
                {
                    st.UntilTold("Syvotix_CellTest=RunTest", run);
                    // Both tests find the same open defect; the criteria make one defect an S grade
                    // and one bad panel an alarm.
                    st.Ui(c => {
                        c.SetCellTestInfo(0, "FAIL:OPEN:[12;34]");
                        c.SetCellTestInfo(1, "PASS");
                        c.SendCellTestResult("0;1;2;3;5;6;9;10;5;3;9;1;0");
                    });
                }
                st.UntilRecord("# end");

                string[] rec = st.Record;
                Assert.Contains(rec, l => l.StartsWith("< E2119"));
                Assert.Contains(rec, l => l.StartsWith("< E21051PANEL0001           CST0100001 S G1  1    OP01      34   12 "));
                Assert.DoesNotContain(rec, l => l.StartsWith("!"));
                Assert.Contains("\"OPDefectCount\":1", File.ReadAllText(Path.Combine(st.Dir, "DefectLog.json")));
                Assert.Contains("\"AlramCount\":1", File.ReadAllText(Path.Combine(st.Dir, "AlarmLog.json")));
            }
        }
    }
}
