using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tests.Part006;
using Tests.Part007;
using Xunit;

namespace Tests.Part010
{
    /// <summary>The SelsaTiaGui window under remote control of the line host stand-in (stubs/linehost).</summary>
    public class TcpTests : StationFolder
    {
        public override void Dispose() { try { base.Dispose(); } catch { } }

        /// <summary>Waits while the window's thread handles its messages.</summary>
        internal static void Pump(Func<bool> done, string what, int ms = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (!done()) { Assert.True(sw.ElapsedMilliseconds < ms, "timed out: " + what); Application.DoEvents(); Thread.Sleep(20); }
        }

        string Record => Path.Combine(dir, "record.txt");

        string[] Rec() => Station.ReadRecord(Record);

        /// <summary>Runs the line host stand-in with a script, connects the window's client to it and waits for the script's end.</summary>
        void Line(Form client, string script, params object[] values)
        {
            Process line = Station.RunLineHost(script, Record, values);
            try
            {
                Pump(() => Rec().Any(l => l.StartsWith("# listening")), "line host listening");
                ((Button)client.Controls.Find("btnConnect", true)[0]).PerformClick();
                Pump(() => Rec().Contains("# end"), "line host script done");
            }
            finally { if (!line.WaitForExit(5000)) line.Kill(); }
        }

        /// <summary>B3 (the line's ID, then a run) and IXLATIX (its QR code, ON, then close): the ID names the panel in the run's log and the result goes back.</summary>
        [Theory]
        [InlineData(0, "b3.script", "ID0001", "< ICTPRTR,C,,,")]
        [InlineData(2, "ixlatix.script", "QR12345", "< FF FF FF FF 0F 00 20 11 00 ")]
        public void LineHostsIdAndRunReachTheWindowAndTheResultGoesBack(int protocol, string script, string id, string result)
        {
            int port = Station.FreePort();
            string log = Path.Combine(dir, "log.txt");
            File.WriteAllText(ini, "[Parameters]\r\nTCP=1\r\nServer_IP=127.0.0.1\r\nServer_Port=" + port + "\r\nTCP_ProtocolVer=" + protocol + "\r\n[Path]\r\nLogPath=" + log + "\r\n");
            using (Form form = MainWindowTests.Open())
            {
                form.Show();
                MainWindowTests.Get<ComboBox>(form, "SearchBox").SelectedIndex = 0;
                Form client = MainWindowTests.Get<Form>(form, "Client");
                Assert.True(client.Visible);
                Line(client, script, port);
                Assert.Equal(id, MainWindowTests.Get<string>(form, "SerialNumber"));
                Assert.Contains(", " + id + "_", File.ReadAllText(log));
                Assert.Contains(Rec(), l => l.StartsWith(result));
                Assert.Contains("Server_Port=" + port, File.ReadAllText(ini));

                // The IXLATIX script's close closes the window; under B3, closing the client (its close box) unticks "TCP Connect".
                if (protocol == 2)
                    Pump(() => form.IsDisposed, "the line's close closes the window");
                client.Close();
                if (protocol == 0)
                    Assert.False(MainWindowTests.Get<CheckBox>(form, "DebugOption").Checked);
            }
        }

        /// <summary>B8: the FG code's station settings, fetched by the client over FTP, become the window's.</summary>
        [Fact]
        public void FgCodeLoadsTheLinesStationSettings()
        {
            int port = Station.FreePort(), ftp = Station.FreePort();
            Directory.CreateDirectory(Path.Combine(dir, "ftp", "inis"));
            File.WriteAllText(Path.Combine(dir, "ftp", "inis", "FG001"), "[String_Parameters]\r\nModelName=\"LINE-7\"\r\n");
            File.WriteAllText(ini, "[Parameters]\r\nTCP=1\r\nServer_IP=127.0.0.1\r\nServer_Port=" + port + "\r\nTCP_ProtocolVer=1\r\nTCP_FtpInisIP=127.0.0.1\r\nTCP_FtpInisPort=" + ftp +
                "\r\nTCP_FtpInisUser=username\r\nTCP_FtpInisPass=password\r\nTCP_FtpInisPath=inis\r\n");
            using (Form form = MainWindowTests.Open())
            {
                form.Show();
                Line(MainWindowTests.Get<Form>(form, "Client"), "b8.script", port, ftp, Path.Combine(dir, "ftp"));
                Assert.Equal("LINE-7", MainWindowTests.Get<TextBox>(form, "TimeoutBox").Text);
                Assert.Equal("ID0001", MainWindowTests.Get<string>(form, "SerialNumber"));
            }
        }
    }
}
