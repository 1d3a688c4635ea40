/*
 * Reads the firmware, parameter and backup parameter regions from a device, checks each read
 * against a checksum the device computes, and writes them out as a flash image file. The backup
 * parameter must match the parameter byte for byte. The combined FirmwareImage must also pass
 * ValidateImage before App.FlashImage.E.A assembles the output bytes. Each failure returns a
 * SaveResult with a message naming the step, and any exception becomes a generic failure. The
 * finally block calls A(100, 5) on the device on every exit, including the early returns.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Capture;
using CheckFramework;
using Control;
using App.FlashImage;

namespace Acquisition
{
    class SaveImageWorker : BackgroundTask
    {
        ke device;
        string path;

        public SaveImageWorker(ke k, string p)
        {
            this.device = k;
            this.path = p;
        }

        public override void DoWork(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            string filename = path;
            try
            {

                this.device.a(((DeviceConnection)this.device).aR().C(), 100, 5);

                // read firmware
                ReadRequest f = new ReadRequest(this.device.ap(), this.device.aT());
                byte[] firmware = this.device.b((IPenRequest)f);
                // A region is accepted only if the device's checksum for the same request equals
                // Capture.i.a computed over the bytes just read. A mismatch returns a failed
                // result naming the region.
                if (((DeviceConnection)this.device).A((IPenRequest)f) != Capture.i.a(0, firmware, 0, firmware.Length))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : read firmware fail");
                    return;
                }

                // read parameter
                ReadRequest p = new ReadRequest(this.device.aT(), (uint)this.device.au());
                byte[] parameter = this.device.b((IPenRequest)p);
                if (((DeviceConnection)this.device).A((IPenRequest)p) != Capture.i.a(0, parameter, 0, parameter.Length))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : read parameter fail");
                    return;
                }

                // read backup parameter
                int patternSize;
                uint pages;
                // A() supplies the backup region's size and the page count. The page count is used
                // only later, when E.A builds the image.
                if (!this.device.A(out patternSize, out pages))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : read backup parameter info fail");
                    return;
                }
                IPenRequest bp = new ReadRequest(this.device.aU(), (uint)patternSize);
                byte[] backup_parameter = this.device.b(bp);
                if (((DeviceConnection)this.device).A(bp) != Capture.i.a(0, backup_parameter, 0, backup_parameter.Length))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : read backup parameter fail");
                    return;
                }

                // Byte-for-byte equality also requires equal lengths, so a backup read whose size
                // differs from the parameter read fails here.
                if (!parameter.SequenceEqual(backup_parameter))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : backup parameter inconsistant.");
                    return;
                }

                // generate and save wif file
                FirmwareImage filecontent = new FirmwareImage(firmware, parameter, backup_parameter);

                // When validation fails, the message adds DescribeStatus output under its first
                // line, so the user sees why.
                if (!filecontent.ValidateImage())
                {
                    StringBuilder msg = new StringBuilder();
                    msg.Append("Fail to generate wif : invalid flash image." + Environment.NewLine);
                    msg.Append(filecontent.DescribeStatus());
                    e.Result = new SaveResult(false, msg.ToString());
                    return;
                }

                // Each region is passed through its own request's A() before assembly, together
                // with three device values and the page count.
                byte[] img = App.FlashImage.E.A(
                                    this.device.aM(),
                                    this.device.am(),
                                    this.device.Z(),
                                    pages,
                                    f.A(firmware),
                                    p.A(parameter),
                                    bp.A(backup_parameter)
                                );


                // save file
                FirmwareImage.SaveFile(filename, img);

                e.Result = new SaveResult(true, "Save image OK");
            }
            catch (Exception)
            {
                e.Result = new SaveResult(false, "Fail to save image");
            }
            finally
            {
                ((DeviceConnection)this.device).A(100, 5);
            }
        }

        public class SaveResult : TaskResultBase
        {
            bool success;
            string message;

            public bool Success()
            {
                return success;
            }
            private void SetSuccess(bool value)
            {
                this.success = value;
            }

            public string Message()
            {
                return this.message;
            }
            private void SetMessage(string value)
            {
                this.message = value;
            }

            public SaveResult(bool save, string msg)
            {
                this.SetSuccess(save);
                this.SetMessage(msg);
            }
        }

    }
}
