/*
 * Checks that a device is ready, optionally verifies a flash image and writes a parameter set,
 * then streams captured frames to the worker's progress channel until cancelled. Each frame is
 * triggered, read and transformed by the output swap and flip settings from the device config. It
 * is then reported as an ImageData user state followed by a "." string, both at 50 percent.
 * Failures before streaming throw with specific messages, and any failure inside the streaming
 * part is rethrown as "Image capture cancelled."
 */
using System;
using System.ComponentModel;
using System.Threading;
using Capture;
using CheckFramework;
using Control;

namespace Acquisition
{
    class ImageCaptureWorker : BackgroundTask
    {
        ke device;
        PacketEntry image;
        ConfigStore parameter;
        bool flipX;
        bool flipY;
        bool swapXY;


        public ImageCaptureWorker(ke k, PacketEntry wif, ConfigStore param)
        {
            this.device = k;
            this.image = wif;
            this.parameter = param;
        }

        public override void DoWork(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {

            worker.ReportProgress(0, "Test starts at " + DateTime.Now.ToShortTimeString() + Environment.NewLine);
            worker.ReportProgress(0, "Check device status... " + Environment.NewLine);

            // Only a device whose U() reports TouchEvent.Tap is accepted. Anything else stops the
            // task before any write.
            if (this.device.U() != TouchEvent.Tap)
                throw new Exception("Device not boot in main firmware.");

            if (this.device.z() == null)
                throw new Exception("Device parameter not found.");

            worker.ReportProgress(10, "OK." + Environment.NewLine);

            if (this.image != null)
            {
                worker.ReportProgress(10, "Verifying flash image... ");

                // The local checksum covers all of image.a(), and the device computes its own over
                // image.A(). Any difference stops the task, and the message shows both values in
                // hex.
                uint sum = Capture.i.a(0, this.image.a(), 0, this.image.a().Length);
                uint sum_on_device = ((DeviceConnection)this.device).A(this.image.A());
                if (sum_on_device != sum)
                    throw new Exception("Checksum fails. (0x" + sum_on_device.ToString("X4") + ", expected sum = 0x" + sum.ToString("X4") + ")");

                worker.ReportProgress(20, "OK." + Environment.NewLine);
            }

            // A failed parameter write is reported as "Failed." but does not stop the task.
            // Capture still proceeds with whatever config the device holds.
            if (this.parameter != null)
            {
                try
                {
                    ((DeviceConnection)this.device).c(false);

                    worker.ReportProgress(20, "Write device parameter... ");

                    ((DeviceConnection)this.device).A(this.parameter);

                    worker.ReportProgress(30, "OK." + Environment.NewLine);
                }
                catch
                {
                    worker.ReportProgress(30, "Failed." + Environment.NewLine);
                }
            }


            try
            {

                try
                {
                    this.flipX = this.device.z().c("OUT_FLIP_X", true).b() != 0;
                    flipY = this.device.z().c("OUT_FLIP_Y", true).b() != 0;
                    swapXY = this.device.z().c("OUT_SWAP_XY", true).b() != 0;
                }
                catch 
                {
                    flipX = flipY = swapXY = false;
                }

                worker.ReportProgress(30, "Capture image...");

                // Capture first 
                ((DeviceConnection)this.device).A(((DeviceConnection)this.device).aN().Channels.GetChannel1(), (byte)0x0, (byte)0x0);
                Thread.Sleep(100);
                
                // initTime is the tick count of the last good frame, and initRetryNumber counts
                // good frames. Both drive the timeout rule in the catch below.
                int initTime = Environment.TickCount;
                int initRetryNumber = 0;

                while (true)
                {
                    ImageData buffer = null;

                    try
                    {
                        buffer = this.device.B(((DeviceConnection)this.device).aN().Channels.GetChannel1()).C();
                        buffer.A(swapXY, flipX, flipY);

                        initTime = Environment.TickCount;
                        initRetryNumber++;
                    }
                    catch (Exception ex)
                    {
                        Capture.M.cnb.Invoke(ex.Message + Environment.NewLine);

                        // Errors within 500 ms of the last good frame are only logged, and the
                        // loop goes on, reporting a null buffer for that pass. Past 500 ms, fewer
                        // than 5 good frames throws, while 5 or more ends the task as cancelled.
                        if (Environment.TickCount - initTime > 500)
                        {
                            if (initRetryNumber < 5)
                                throw new Exception("Image capture cancelled.");
                            else
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }


                    worker.ReportProgress(50, buffer);
                    worker.ReportProgress(50, ".");
                    // Breaking here leaves e.Cancel set and skips the next trigger.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    ((DeviceConnection)this.device).A(((DeviceConnection)this.device).aN().Channels.GetChannel1(), (byte)0x0, (byte)0x0);
                    Thread.Sleep(100);

                }

            }
            catch
            {

                throw new Exception("Image capture cancelled.");
            }
        }

        public class ImageCaptureResult : TaskResultBase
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

            public ImageCaptureResult(ke qs)
            {
                this.SetDevice(qs);
            }
        }
    }
}
