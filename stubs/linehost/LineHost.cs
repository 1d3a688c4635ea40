// Stand-in for the production line's host, which is not rebuilt here: the TCP server that
// commands the station (B3/B8 ICTP text frames, B3 IXLATIX binary frames), the CellTest client
// that connects to the station's listener, and a minimal FTP server for the FG-code .inis files.
// Everything runs on 127.0.0.1. Usage: mono LineHost.exe <script> <record> [values]
// ({0}, {1}, ... in the script take the values, e.g. the ports).
// Script lines ('#' starts a comment):
//   ftp <port> <user> <pass> <root>   serve <root> over FTP (USER/PASS, PASV, SIZE, RETR, LIST)
//   listen <port>                     wait for the station to connect (text and IXLATIX protocols)
//   connect <port>                    connect to the station's listener (CellTest)
//   text <frame>                      send STX frame ETX
//   ixlatix <sub> [data]              send FF FF FF FF len 00 20 sub data CRC-8 5A (sub in hex)
//   expect <text>                     wait up to 15 s for a received line holding <text>
//   sleep <ms>
// The record gets "> " for each line sent, "< " for each frame received (binary in hex), and
// "ftp " for each FTP command. The host acks the station's ICTP requests ("CMD,C,,...") with
// "CMD,S,0,". After the script it writes "# end" and waits for the station to close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

static class LineHost
{
    static StreamWriter rec;
    static readonly List<string> received = new List<string>();
    static Socket station;

    static void Record(string line)
    {
        lock (rec) { rec.WriteLine(line); rec.Flush(); }
        if (line.StartsWith("< ")) lock (received) { received.Add(line); Monitor.PulseAll(received); }
    }

    static int Main(string[] args)
    {
        rec = new StreamWriter(args[1], false) { AutoFlush = true };
        int rc = 0;
        foreach (string raw in File.ReadAllLines(args[0]))
        {
            string line = raw.Trim();
            for (int i = 2; i < args.Length; i++) line = line.Replace("{" + (i - 2) + "}", args[i]);
            if (line == "" || line.StartsWith("#")) continue;
            string[] w = line.Split(new[] { ' ' }, 2);
            string arg = w.Length > 1 ? w[1] : "";
            switch (w[0])
            {
                case "ftp":
                    string[] f = arg.Split(' ');
                    var ftp = new TcpListener(IPAddress.Loopback, int.Parse(f[0]));
                    ftp.Start();
                    Record("# ftp on " + f[0]);
                    new Thread(() => { while (true) { var c = ftp.AcceptSocket(); new Thread(() => FtpSession(c, f[1], f[2], f[3])) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
                    break;
                case "listen":
                    var l = new TcpListener(IPAddress.Loopback, int.Parse(arg));
                    l.Start();
                    Record("# listening on " + arg);
                    station = l.AcceptSocket();
                    l.Stop();
                    new Thread(Reader) { IsBackground = true }.Start();
                    break;
                case "connect":
                    for (int i = 0; station == null; i++)
                        try { var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp); s.Connect(IPAddress.Loopback, int.Parse(arg)); station = s; }
                        catch (SocketException) { if (i > 100) throw; Thread.Sleep(100); }
                    new Thread(Reader) { IsBackground = true }.Start();
                    break;
                case "text":
                    Send(new[] { (byte)2 }.Concat(Encoding.UTF8.GetBytes(arg)).Concat(new[] { (byte)3 }).ToArray(), "> " + arg);
                    break;
                case "ixlatix":
                    string[] x = arg.Split(new[] { ' ' }, 2);
                    byte[] data = Encoding.ASCII.GetBytes(x.Length > 1 ? x[1] : "");
                    byte[] fr = new byte[10 + data.Length];
                    fr[0] = fr[1] = fr[2] = fr[3] = 0xFF;
                    fr[4] = (byte)fr.Length; fr[6] = 0x20; fr[7] = Convert.ToByte(x[0], 16);
                    data.CopyTo(fr, 8);
                    fr[fr.Length - 2] = Crc8(fr, 4, fr.Length - 6);
                    fr[fr.Length - 1] = 0x5A;
                    Send(fr, "> " + Hex(fr));
                    break;
                case "expect":
                    lock (received)
                    {
                        DateTime until = DateTime.Now.AddSeconds(15);
                        while (received.FindIndex(r => r.Contains(arg)) < 0 && DateTime.Now < until) Monitor.Wait(received, 200);
                        int at = received.FindIndex(r => r.Contains(arg));
                        if (at < 0) { Record("! no reply holding " + arg); rc = 1; }
                        else received.RemoveRange(0, at + 1);
                    }
                    break;
                case "sleep": Thread.Sleep(int.Parse(arg)); break;
                default: Record("! unknown script line " + line); rc = 1; break;
            }
        }
        Record("# end");
        // Waits for the station to close its side, so it is never left reading a closed socket.
        for (int i = 0; station != null && i < 300 && !closed; i++) Thread.Sleep(100);
        return rc;
    }

    static volatile bool closed;

    static void Send(byte[] frame, string line)
    {
        lock (station) station.Send(frame);
        Record(line);
    }

    static string Hex(byte[] b) => string.Join(" ", b.Select(v => v.ToString("X2")));

    /// CRC-8 Dallas/Maxim (polynomial 0x31, reflected), as the IXLATIX frames carry it.
    static byte Crc8(byte[] d, int start, int count)
    {
        byte crc = 0;
        for (int i = start; i < start + count; i++)
        {
            crc ^= d[i];
            for (int b = 0; b < 8; b++) crc = (byte)((crc & 1) != 0 ? (crc >> 1) ^ 0x8C : crc >> 1);
        }
        return crc;
    }

    /// Splits what the station sends into STX..ETX text frames and FF FF FF FF binary frames.
    static void Reader()
    {
        var buf = new List<byte>();
        byte[] chunk = new byte[1024];
        while (true)
        {
            int n;
            try { n = station.Receive(chunk); } catch (SocketException) { n = 0; }
            if (n == 0) { closed = true; Record("# station closed"); return; }
            buf.AddRange(chunk.Take(n));
            while (buf.Count > 0)
            {
                if (buf.Count >= 5 && buf.Take(4).All(b => b == 0xFF))
                {
                    int len = buf[4];
                    if (buf.Count < len) break;
                    byte[] fr = buf.Take(len).ToArray();
                    buf.RemoveRange(0, len);
                    bool ok = len >= 10 && fr[len - 1] == 0x5A && fr[len - 2] == Crc8(fr, 4, len - 6);
                    Record("< " + Hex(fr) + (ok ? "" : " (bad frame)"));
                    continue;
                }
                if (buf[0] == 0xFF && buf.Count < 5) break;
                int stx = buf.IndexOf(2);
                if (stx != 0) { buf.RemoveRange(0, stx < 0 ? buf.Count : stx); continue; }
                int etx = buf.IndexOf(3);
                if (etx < 0) break;
                string text = Encoding.UTF8.GetString(buf.Skip(1).Take(etx - 1).ToArray());
                buf.RemoveRange(0, etx + 1);
                Record("< " + text);
                Match m = Regex.Match(text, @"^(ICTP\w+),C,,");
                if (m.Success)
                {
                    string ack = m.Groups[1].Value + ",S,0,";
                    Send(new[] { (byte)2 }.Concat(Encoding.UTF8.GetBytes(ack)).Concat(new[] { (byte)3 }).ToArray(), "> " + ack);
                }
            }
        }
    }

    static void FtpSession(Socket s, string user, string pass, string root)
    {
        var io = new NetworkStream(s);
        var rd = new StreamReader(io, Encoding.ASCII);
        var wr = new StreamWriter(io, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
        string cwd = "/", who = null;
        bool login = false;
        TcpListener pasv = null;
        Func<string, string> full = p => (p.StartsWith("/") ? p : cwd.TrimEnd('/') + "/" + p);
        Func<string, string> local = p => Path.Combine(root, full(p).TrimStart('/'));
        wr.WriteLine("220 line host FTP stand-in");
        string line;
        while ((line = rd.ReadLine()) != null)
        {
            string[] c = line.Split(new[] { ' ' }, 2);
            string cmd = c[0].ToUpperInvariant(), arg = c.Length > 1 ? c[1] : "";
            Record("ftp " + (cmd == "PASS" ? "PASS ****" : line));
            if (!login && cmd != "USER" && cmd != "PASS" && cmd != "QUIT") { wr.WriteLine("530 Not logged in"); continue; }
            switch (cmd)
            {
                case "USER": who = arg; wr.WriteLine("331 Password required"); break;
                case "PASS":
                    login = who == user && arg == pass;
                    wr.WriteLine(login ? "230 Logged in" : "530 Login incorrect");
                    break;
                case "SYST": wr.WriteLine("215 UNIX Type: L8"); break;
                case "PWD": wr.WriteLine("257 \"" + cwd + "\""); break;
                case "CWD":
                    if (Directory.Exists(local(arg))) { cwd = full(arg); wr.WriteLine("250 OK"); }
                    else wr.WriteLine("550 No such directory");
                    break;
                case "TYPE": case "OPTS": case "NOOP": wr.WriteLine("200 OK"); break;
                case "PASV":
                    pasv = new TcpListener(IPAddress.Loopback, 0);
                    pasv.Start();
                    int p = ((IPEndPoint)pasv.LocalEndpoint).Port;
                    wr.WriteLine("227 Entering Passive Mode (127,0,0,1," + (p >> 8) + "," + (p & 255) + ")");
                    break;
                case "SIZE":
                    if (File.Exists(local(arg))) wr.WriteLine("213 " + new FileInfo(local(arg)).Length);
                    else wr.WriteLine("550 No such file");
                    break;
                case "RETR": case "LIST": case "NLST":
                    string path = local(cmd == "RETR" ? arg : arg.StartsWith("-") ? "" : arg);
                    byte[] body;
                    if (cmd == "RETR") body = File.Exists(path) ? File.ReadAllBytes(path) : null;
                    else body = Directory.Exists(path) ? Encoding.ASCII.GetBytes(string.Concat(Directory.GetFiles(path).Select(fn =>
                        cmd == "NLST" ? Path.GetFileName(fn) + "\r\n"
                        : "-rw-r--r-- 1 host host " + new FileInfo(fn).Length + " Jan 01 00:00 " + Path.GetFileName(fn) + "\r\n"))) : null;
                    if (body == null || pasv == null) { wr.WriteLine("550 Not available"); break; }
                    wr.WriteLine("150 Opening data connection");
                    using (Socket d = pasv.AcceptSocket()) { d.Send(body); d.Shutdown(SocketShutdown.Both); }
                    pasv.Stop(); pasv = null;
                    wr.WriteLine("226 Transfer complete");
                    break;
                case "QUIT": wr.WriteLine("221 Bye"); s.Close(); return;
                default: wr.WriteLine("502 Not implemented"); break;
            }
        }
        s.Close();
    }
}
