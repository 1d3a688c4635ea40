using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using General.CSharp;
using SocketClient;
using Xunit;

namespace Tests.Part006
{
    /// <summary>
    /// The station as the 007 window runs it: a host window that creates FormSocketClient on its
    /// own UI thread and keeps what WmMsg tells it; the line host stand-in (stubs/linehost) runs
    /// as a Mono process. The working directory is a fresh folder while the station is up.
    /// </summary>
    sealed class Station : IDisposable
    {
        sealed class HostForm : Form
        {
            public readonly List<string> Told = new List<string>();
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WmMsg.WM_COPYDATA)
                    lock (Told) Told.Add(((WmMsg.COPYDATASTRUCT)m.GetLParam(typeof(WmMsg.COPYDATASTRUCT))).lpData);
                base.WndProc(ref m);
            }
        }

        static readonly string Bin = Path.GetDirectoryName(typeof(Station).Assembly.Location);
        readonly string oldDir = Environment.CurrentDirectory;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "part006_" + Guid.NewGuid().ToString("N"));
        HostForm host;
        public FormSocketClient Client;
        Process line;

        public Station(int protocol, Action<FormSocketClient> setup)
        {
            Directory.CreateDirectory(Dir);
            Environment.CurrentDirectory = Dir;
            var up = new ManualResetEvent(false);
            var ui = new Thread(() => {
                host = new HostForm();
                host.Load += (s, e) => {
                    Client = new FormSocketClient { MainFormWnd = host.Handle, MainFormRdy = true };
                    Client.cmbTcpProtVer.SelectedIndex = protocol;
                    setup(Client);
                    Client.Show();
                    up.Set();
                };
                Application.Run(host);
                Client.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(up.WaitOne(30000), "station window up");
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        /// <summary>Runs the stand-in with one of its scripts and the record it keeps; the values fill {0}, {1}, ...</summary>
        public static Process RunLineHost(string script, string record, params object[] values)
        {
            string args = string.Join(" ", new[] { Path.Combine(Bin, "LineHost.exe"), Path.Combine(Bin, "scripts", script), record }
                .Concat(values.Select(v => v.ToString())).Select(a => "\"" + a + "\""));
            return Process.Start(new ProcessStartInfo("mono", args) { UseShellExecute = false });
        }

        /// <summary>The lines of the stand-in's record so far, while it may still write to it.</summary>
        public static string[] ReadRecord(string f)
        {
            if (!File.Exists(f)) return new string[0];
            using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return r.ReadToEnd().Split('\n');
        }

        public void StartLine(string script, params object[] values) => line = RunLineHost(script, Path.Combine(Dir, "record.txt"), values);

        public string[] Record => ReadRecord(Path.Combine(Dir, "record.txt"));

        public List<string> Told { get { lock (host.Told) return host.Told.ToList(); } }

        public T Ui<T>(Func<FormSocketClient, T> f) => (T)Client.Invoke(f, Client);
        public void Ui(Action<FormSocketClient> a) => Client.Invoke(a, Client);
        public void Click(string button) => Ui(c => ((Button)c.Controls.Find(button, true)[0]).PerformClick());
        public string Text(string control) => Ui(c => c.Controls.Find(control, true)[0].Text);

        /// <summary>Closes, as the user does, the next message box with this caption that the form shows.</summary>
        public void CloseNextBox(string caption) => System.Threading.Tasks.Task.Run(() => {
            Form box = null;
            Until(() => (box = Ui(c => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == caption))) != null, caption);
            Ui(c => box.Close());
        });

        public static void Until(Func<bool> done, string what, int ms = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (!done()) { Assert.True(sw.ElapsedMilliseconds < ms, "timed out: " + what); Thread.Sleep(50); }
        }
        public void UntilRecord(string text) => Until(() => Record.Any(l => l.Contains(text)), "line host record " + text);
        public void UntilTold(string text, int times = 1) => Until(() => Told.Count(t => t == text) >= times, "host told " + text);

        public void Dispose()
        {
            // The host closes the form as the user does: it disconnects and only hides.
            try { Ui(c => c.Close()); } catch { }
            // A script still running (no "# end") has nothing more to wait for.
            if (line != null && !line.WaitForExit(Record.Contains("# end") ? 15000 : 0)) line.Kill();
            try { host.Invoke(new MethodInvoker(host.Close)); } catch { }
            Environment.CurrentDirectory = oldDir;
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}
