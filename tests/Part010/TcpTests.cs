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
    public class TcpTests : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(TcpTests).Assembly.Location);
        readonly string dir = Path.Combine(Path.GetTempPath(), "p10-" + Guid.NewGuid().ToString("N"));
        readonly string ini;

        public TcpTests()
        {
            Directory.CreateDirectory(dir);
            ini = Path.Combine(dir, "station.ini");
            Assembly.Load("SelsaTiaGui").GetType("SelsaTiaGui.Program").GetField("gdh", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, ini);
        }

        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        /// <summary>Waits while the window's thread handles its messages.</summary>
        internal static void Pump(Func<bool> done, string what, int ms = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (!done()) { Assert.True(sw.ElapsedMilliseconds < ms, "timed out: " + what); Application.DoEvents(); Thread.Sleep(20); }
        }

        [Fact]
        public void LineHostsIdAndRunReachTheWindowAndTheResultGoesBack()
        {
            int port = Station.FreePort();
            File.WriteAllText(ini, "[Parameters]\r\nTCP=1\r\nServer_IP=127.0.0.1\r\nServer_Port=" + port + "\r\nTCP_ProtocolVer=0\r\n");
            string record = Path.Combine(dir, "record.txt");
            Func<string[]> rec = () => {
                if (!File.Exists(record)) return new string[0];
                using (var r = new StreamReader(new FileStream(record, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return r.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            };
            using (Form form = MainWindowTests.Open())
            {
                form.Show();
                MainWindowTests.Get<ComboBox>(form, "SearchBox").SelectedIndex = 0;
                Form client = MainWindowTests.Get<Form>(form, "Client");
                Assert.True(client.Visible);
                Process line = Process.Start(new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(Bin, "LineHost.exe"), Path.Combine(Bin, "scripts", "b3.script"), record, port.ToString() }.Select(a => "\"" + a + "\""))) { UseShellExecute = false });
                try
                {
                    Pump(() => rec().Any(l => l.StartsWith("# listening")), "line host listening");
                    ((Button)client.Controls.Find("btnConnect", true)[0]).PerformClick();
                    Pump(() => rec().Contains("# end"), "result reported");
                }
                finally { if (!line.WaitForExit(5000)) line.Kill(); }
                Assert.Equal("ID0001", MainWindowTests.Get<string>(form, "SerialNumber"));
                Assert.Contains(rec(), l => l.StartsWith("< ICTPRTR,C,,,"));
                Assert.Contains("Server_Port=" + port, File.ReadAllText(ini));

                // Closing the client (its close box) unticks "TCP Connect".
                client.Close();
                Assert.False(MainWindowTests.Get<CheckBox>(form, "DebugOption").Checked);
            }
        }
    }
}
