/*
 * Runs a capture dump across a list of presets. Each preset is applied to the device's config
 * store, that store is written to the device, and 32 frames are captured into an accumulator whose
 * statistics are reported through DumpProgress. Before any preset is used, the device is given the
 * value from aR().a() together with 100 and 5, and r() must then return that same value. The
 * finally block calls @as() and A(100, 5) on every exit from the try. It does not run if the first
 * call fails, because that call sits before the try.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Capture;
using CheckFramework;
using Control;

namespace Acquisition
{
    /// <summary>
    /// Background task driven by a BackgroundWorker. It sets no e.Result, so callers see only
    /// progress reports and any exception.
    /// </summary>
    class CaptureDumpWorker : BackgroundTask
    { 
        ke device;
        App.FlashImage.F presets;

        public CaptureDumpWorker(ke k, App.FlashImage.F si)
        {
            this.device = k;
            this.presets = si;
        }

        public override void DoWork(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {

            // capture sample images
            #region capture sample images
            this.device.a(((DeviceConnection)this.device).aR().a(), 100, 5);

            try
            {
            // check if dut has capture image ok
            if (this.device.r() != ((DeviceConnection)this.device).aR().a())
                throw new Exception("Unable to capture image");

            ((DeviceConnection)this.device).aS();

            // One config store is reused for every preset, so each preset is applied on top of
            // whatever earlier presets left in it.
            ConfigStore p = this.device.z();

            for (int hm = 0; hm < presets.A().Length; hm++)
            {

                presets.A()[hm].a(p);

                ((DeviceConnection)this.device).A(p);
                Capture.L sh = new Capture.L(32);
                ImageData.ImageStatistics sig; 
                for (int i = 0; i < 32; i++)
                {
                    // The outer percent is the preset index scaled by the preset count, and the
                    // inner percent is the frame index out of 32. With 4 presets, preset 1 at
                    // frame 16 reports 25 and 50.
                    worker.ReportProgress(hm * 100 / presets.A().Length, new DumpProgress(hm, i * 100 / 32, 0, 0, 0, 0));

                    ((DeviceConnection)this.device).A(((DeviceConnection)this.device).aN().Channels.GetChannel1(), (byte)0x0, (byte)0x0);
                    Thread.Sleep(20);

                    ImageCapturer si = this.device.B(((DeviceConnection)this.device).aN().Channels.GetChannel1());
                    // A missing capturer gets one more trigger and a 20 ms wait. A second miss
                    // ends the whole dump with an exception.
                    if (si == null)
                    {
                        ((DeviceConnection)this.device).A(((DeviceConnection)this.device).aN().Channels.GetChannel1(), (byte)0x0, (byte)0x0);
                        Thread.Sleep(20);
                        si = this.device.B(((DeviceConnection)this.device).aN().Channels.GetChannel1());
                        if (si == null)
                            throw new Exception("Fail to capture image");
                    }


                    ImageData buffer = si.A(this.device.o(), this.device.P(), this.device.n(), this.device.O());

                    sh.A(buffer);
                }

                // Statistics come from the accumulator after all 32 frames. The final report for
                // this preset carries 100 percent and these four values, which DumpProgress
                // exposes as Mean, Deviation, Maximum and Minimum in that order.
                sig = sh.b().j();
                worker.ReportProgress(hm * 100 / presets.A().Length, 
                    new DumpProgress(hm, 100, sig.C(), sig.A(), sig.a(), sig.D()));

            }

            }
            finally
            {
                // Runs on every exit, including exceptions.
                ((DeviceConnection)this.device).@as();
                ((DeviceConnection)this.device).A(100, 5);
            }

            #endregion
        }

        public class DumpResult : TaskResultBase
        {
            ke device;

            public ke Device()
            {
                return device;
            }
            private void SetDevice(ke value)
            {
                this.device = value;
            }

            public DumpResult(ke aT)
            {
                this.SetDevice(aT);
            }
        }

        /// <summary>
        /// Progress record sent as ReportProgress user state. The four statistics default to zero
        /// for the per-frame reports.
        /// </summary>
        public class DumpProgress
        {
            int id;
            int progress;
            double threshold;
            double rms;
            double max;
            double min;

            public int Row()
            {
                return id;
            }
            private void SetRow(int value)
            {
                this.id = value;
            }

            public int Percent()
            {
                return this.progress;
            }
            private void SetPercent(int value)
            {
                this.progress = value;
            }

            public double Mean()
            {
                return this.threshold;
            }
            private void SetMean(double value)
            {
                this.threshold = value;
            }

            public double Deviation()
            {
                return this.rms;
            }
            private void SetDeviation(double value)
            {
                this.rms = value;
            }

            public double Maximum()
            {
                return this.max;
            }
            private void SetMaximum(double value)
            {
                this.max = value;
            }

            public double Minimum()
            {
                return this.min;
            }
            private void SetMinimum(double value)
            {
                this.min = value;
            }

            public DumpProgress(int i, int p, double th = 0d, double r = 0d, double ma = 0d, double mi = 0d)
            {
                this.SetRow(i);
                this.SetPercent(p);
                this.SetMean(th);
                this.SetDeviation(r);
                this.SetMaximum(ma);
                this.SetMinimum(mi);
            }
        }
    }
}
