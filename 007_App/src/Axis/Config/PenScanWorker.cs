/*
 * Runs a pen scan on a background worker by passing a progress callback to the m_mp object built
 * in the constructor. When that call returns, the device and the m_mp object are returned together
 * as the job result.
 */
using App.Sweep;
using C;
using ConfigFiles;
using System;
using System.ComponentModel;

namespace Axis.Config
{
    class PenScanWorker : BackgroundJob
    {
        private ScanDevice m_pen;
        private d m_mp;

        public PenScanWorker(ScanDevice pen, byte any, byte northStrong, byte northWeak, int all, int neg)
        {
            m_pen = pen;
            m_mp = new d(pen, any, northStrong, northWeak, all, neg);
        }

        public PenScanWorker(ScanDevice pen, int all, int neg)
        {
            m_pen = pen;
            m_mp = new d(pen, all, neg);
        }

        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            // Calls ReportProgress without checking WorkerReportsProgress. The BackgroundWorker
            // running this job must therefore have progress reporting enabled, or the call throws
            // InvalidOperationException.
            Action<int, string> reporter = (x, y) =>
            {
                n.ReportProgress(x, y);
            };

            m_mp.A(reporter);

            p.Result = new ScanResult(m_pen, m_mp);
        }

        /// <summary>
        /// Holds the device and the m_mp object as passed in, by reference.
        /// </summary>
        public class ScanResult : JobResult
        {
            private ScanDevice device;
            private d scanner;

            public ScanDevice Device() => device;
            private void SetDevice(ScanDevice n) => device = n;
            public d Scanner() => scanner;
            private void SetScanner(d n) => scanner = n;
            public ScanResult(ScanDevice n, d p)
            {
                SetDevice(n);
                SetScanner(p);
            }
        }
    }
}
