/*
 * Takes timing samples over the entries supplied by m_rule.B(). It switches the pen to another
 * mode, passes each entry in turn to m_rule.A, and keeps every returned item along with the
 * smallest A value, both of which go into a TimingResult. Progress is reported after each entry.
 * The device is always sent A(100, 5) on exit, whether the run finished, was cancelled or threw.
 */
using App.Merging;
using B;
using C;
using ConfigFiles;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace Axis.Config
{
    class TimingWorker : BackgroundJob
    {
        ScanDevice m_pen;
        R m_rule;
        int m_cnt;

        int m_prog = 0;
        
        public TimingWorker(ScanDevice pen, R rule, int cnt)
        {
            m_pen = pen;
            m_rule = rule;
            m_cnt = cnt;
            m_prog = 0;
        }

        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            try
            {
                List<R.eo> points = m_rule.B();

                m_pen.a(m_pen.aO().f(), 100, 5);

                // Starts at double.MaxValue so the first sample always replaces it. With no
                // entries the result reports double.MaxValue and an empty sample list.
                double fatest = double.MaxValue;

                Stopwatch sw = new Stopwatch();

                sw.Restart();

                List<R.en> s0 = new List<R.en>();

                for (int i = 0; i < points.Count; i++)
                {
                    R.en r0 = m_rule.A(points[i]);

                    s0.Add(r0);

                    if( fatest > r0.A)
                    {
                        fatest = r0.A;
                    }

                    // Integer percentage: for example, 3 entries give 33, 66, then 100.
                    m_prog = (i + 1) * 100 / points.Count;

                    n.ReportProgress(m_prog);

                    // Cancelling leaves p.Result unset, so no partial samples are returned.
                    if (n.CancellationPending)
                    {
                        p.Cancel = true;
                        return;
                    }
                }

                sw.Stop();

                p.Result = new TimingResult(m_pen, fatest, s0);
            }
            catch
            {
                throw;
            }
            finally
            {
                ((DeviceLink)m_pen).A(100, 5);
            }
        }


        public class TimingResult : JobResult
        {
            private ScanDevice device;
            private double minimum;
            public List<R.en> Samples;
            public ScanDevice Device() => device;
            private void SetDevice(ScanDevice n) => device = n;
            public double Minimum() => minimum;
            private void SetMinimum(double n) => minimum = n;
            public TimingResult(ScanDevice n, double p, List<R.en> q)
            {
                SetDevice(n);
                SetMinimum(p);
                Samples = q;
            }
        }
    }
}
