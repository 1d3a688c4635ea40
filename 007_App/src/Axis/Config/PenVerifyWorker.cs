/*
 * Checks that readback from the pen stays stable. It reads one address range as a reference, then
 * rereads it roughly every three seconds until a read differs, comes back null, or the job is
 * cancelled. Each matching pass logs a counter through the caller's callback.
 */
using App.Merging;
using App.ParameterLinks;
using C;
using ConfigFiles;
using System;
using System.ComponentModel;
using System.Linq;

namespace Axis.Config
{
    class PenVerifyWorker : BackgroundJob
    {
        private ScanDevice m_pen;
        private Action<string> m_action;

        public PenVerifyWorker(ScanDevice pen, Action<string> action)
        {
            m_pen = pen;
            m_action = action;
        }

        private void Log(string msg)
        {
            m_action?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            AddressRange rx = new AddressRange(0u, 256u);

            byte[] first = m_pen.B((DeviceAddress)rx);

            int c = 0;

            while (true)
            {
                byte[] res = m_pen.B((DeviceAddress)rx);

                if ((res == null) || (first == null) || !Enumerable.SequenceEqual(res, first))
                {
                    Log("ERROR!" + Environment.NewLine);
                    return;
                }

                Log(c.ToString() + Environment.NewLine);
                ++c;

                // Thirty 100 ms sleeps make up the roughly three-second pause. Cancellation is
                // checked every tenth of a second, so a cancel request ends the job quickly
                // instead of after the full wait.
                for (int i = 0; i < 30; ++i)
                {
                    if (n.CancellationPending)
                    {
                        Log("Cancelled!" + Environment.NewLine);
                        p.Cancel = true;
                        return;
                    }

                    System.Threading.Thread.Sleep(100);
                }
            }
        }
    }
}
