using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace General.CSharp
{
    /// <summary>
    /// Tells a window of this process a text command as WM_COPYDATA: lParam points to a
    /// COPYDATASTRUCT whose lpData holds the text. The window is found by its handle and the
    /// message goes through its WndProc, so it works the same under Mono, which has no user32
    /// SendMessage. The window reads the text with
    /// ((WmMsg.COPYDATASTRUCT)m.GetLParam(typeof(WmMsg.COPYDATASTRUCT))).lpData.
    /// </summary>
    public static class WmMsg
    {
        public const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        private static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// With sync the window has handled the text when this returns (SendMessage); otherwise it
        /// is queued to the window's thread (PostMessage). A handle that is no window of this
        /// process is ignored.
        /// </summary>
        public static void SndMsg(IntPtr hwnd, string msg, bool sync)
        {
            Control wnd = (hwnd == IntPtr.Zero) ? null : Control.FromHandle(hwnd);
            if (wnd == null || wnd.IsDisposed) return;
            MethodInvoker snd = () => {
                COPYDATASTRUCT cds = new COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = Encoding.Default.GetByteCount(msg) + 1, lpData = msg };
                IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
                try {
                    Marshal.StructureToPtr(cds, lParam, false);
                    WndProc.Invoke(wnd, new object[] { Message.Create(hwnd, WM_COPYDATA, IntPtr.Zero, lParam) });
                } finally {
                    Marshal.DestroyStructure(lParam, typeof(COPYDATASTRUCT));
                    Marshal.FreeHGlobal(lParam);
                }
            };
            if (!sync) wnd.BeginInvoke(snd);
            else if (wnd.InvokeRequired) wnd.Invoke(snd);
            else snd();
        }
    }
}
