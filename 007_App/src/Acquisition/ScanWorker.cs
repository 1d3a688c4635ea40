/*
 * Sweeps a set of planner points and measures each one, either by capturing frames on the host or
 * by letting the device's aO() object take the samples. For every point, the planner applies the
 * point to the device config store and runs Execute. A SweepSample with a Reading and a Threshold
 * is then appended to planner.samples. The smallest Reading over the sweep becomes the ScanResult
 * threshold, and samples equal to it are flagged IsValid. The finally block restores the device on
 * every exit. It calls A(100, 5) only when the planner is enabled, matching the call made before
 * the loop.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Capture;
using CheckFramework;
using Control;
using App.FlashImage;

namespace Acquisition
{
    class ScanWorker : BackgroundTask
    {
        ke device;
        SweepPlanner planner;
        int sampleCount;

        int progress = 0;

        public ScanWorker(ke k, SweepPlanner p, int n)
        {
            this.device = k;
            this.planner = p;
            this.sampleCount = n;
            this.progress = 0;
        }

        public override void DoWork(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // aO().h() must pass before anything is changed on the device. If it fails, the
                // finally block still runs.
                if (!this.device.aO().h())
                    throw new Exception("Fail to capture image."); 

                ((DeviceConnection)this.device).aS();

                Capture.L sh;
                ImageData.ImageStatistics sig;
                ImageData.ImageStatistics ref_sig;

                float min_sigma = float.MaxValue;
                Stopwatch sw = new Stopwatch();
                sw.Restart();
                if (this.planner.Enabled())
                {
                    this.device.a(((DeviceConnection)this.device).aR().F(), 100, 5);
                }

                for (int xx = 0; xx <  this.planner.points.Count; xx++)
                {
                    sh = new Capture.L(this.sampleCount);
                    sh.B();
                    this.planner.ApplyPoint(xx, this.device.z());
                    this.planner.Execute();

                    if (!this.planner.Enabled())
                    {
                        // Host path: sampleCount frames are triggered, each with a 20 ms wait, and
                        // added to a fresh accumulator. Reading comes from the sh.a(null)
                        // statistics and Threshold from the sh.b() statistics.
                        for (int i = 0; i < this.sampleCount; i++)
                        {
                            ((DeviceConnection)this.device).A(((DeviceConnection)this.device).aN().Channels.GetChannel1(), (byte)0x0, (byte)0x0);
                            Thread.Sleep(20);

                            ImageData buffer;
                            ImageCapturer si = this.device.B(((DeviceConnection)this.device).aN().Channels.GetChannel1());
                            buffer = new ImageData(si.A(), si.a());
                            buffer = si.A(this.device.o(), this.device.P(), this.device.n(), this.device.O());
                            sh.A(buffer);
                        }

                        ref_sig = sh.b().j();
                        sig = sh.a((ImageData)null).j();

                        SweepPlanner.SweepSample xx_sig = new SweepPlanner.SweepSample();
                        xx_sig.Reading = sig.A();
                        xx_sig.Threshold = ref_sig.C();

                        this.planner.samples.Add(xx_sig);
                        if (sig.A() < min_sigma) min_sigma = sig.A();
                    }
                    else
                    {
                        // Device path: aO() takes sampleCount samples itself and returns a value
                        // and a sigma. These are stored as Threshold and Reading after narrowing
                        // to float.
                        this.device.aO().C(this.sampleCount);
                        double value, sigma;
                        this.device.aO().A(out value, out sigma);

                        SweepPlanner.SweepSample xx_sig = new SweepPlanner.SweepSample();
                        xx_sig.Reading = (float)sigma;
                        xx_sig.Threshold = (float)value;

                        this.planner.samples.Add(xx_sig);

                        // min_sigma stores the same float cast as Reading, so the exact equality
                        // test after the loop matches the sample it came from.
                        if (min_sigma > sigma)
                            min_sigma = (float)sigma;

                    }


                    // Progress is the number of points done out of the total. With 3 points it
                    // reports 33, 66 and 100.
                    progress = (xx + 1) * 100 / this.planner.points.Count;
                    worker.ReportProgress(progress);

                    if (worker.CancellationPending)
                    {
                        // A cancelled sweep returns without a result and without updating the
                        // IsValid flags.
                        e.Cancel = true;
                        return;
                    }
                }

                sw.Stop(); 



                // update is_refrence flag
                foreach (SweepPlanner.SweepSample pp in this.planner.samples)
                    pp.IsValid = (pp.Reading == min_sigma);

                e.Result = new ScanResult(this.device, min_sigma);
            }
            catch
            {
                throw;
            }
            finally 
            {
                ((DeviceConnection)this.device).A(((DeviceConnection)this.device).aR().C());
                ((DeviceConnection)this.device).@as();
                if (this.planner.Enabled())
                    ((DeviceConnection)this.device).A(100, 5);
                
            }
        }

        public class ScanResult : TaskResultBase
        {
            ke device;
            float threshold;

            public ke Device()
            {
                return device;
            }
            private void SetDevice(ke value)
            {
                this.device = value;
            }

            public float Threshold()
            {
                return this.threshold;
            }
            private void SetThreshold(float value)
            {
                this.threshold = value;
            }

            public ScanResult(ke qs, float f)
            {
                this.SetDevice(qs);
                this.SetThreshold(f);
            }
        }

    }
}
