/*
 * Builds a firmware image file from a connected touch panel as a background job. Run reads the
 * firmware region and a parameter range that spans the main and backup parameter blocks, and
 * checks each read against a checksum the device reports. It also requires the main and backup
 * checksums to agree, then packs both buffers with device identity values and writes the result to
 * the chosen path. Every outcome, including an exception, ends as a SaveResult in e.Result.
 */
namespace Axis.Config
{
    class SaveImageWorker : C.BackgroundJob
    {
        MeasurementWorker.ITouchPanel panel;
        string fileName;
        public SaveImageWorker(MeasurementWorker.ITouchPanel panel, string fileName)
        {
            this.panel = panel;
            this.fileName = fileName;
        }

        public override void Run(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            string path = this.fileName;
            try
            {
                // This opening call is paired with the A(100, 5) call in finally, which runs even
                // after the early returns below.
                this.panel.a(((global::App.Merging.DeviceLink)this.panel).at().C(), 100, 5);

                global::App.Merging.DeviceAddress firmware = this.panel.b(this.panel.ao().a(), 0);
                byte[] firmwareData = this.panel.B(firmware);
                // The device-reported checksum of the firmware region must equal Checksum.a
                // computed locally over the bytes just read; any difference stops the job before
                // packing.
                if (((global::App.Merging.DeviceLink)this.panel).A(firmware, 0U) != C.Checksum.a(0, firmwareData, 0, firmwareData.Length))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : read firmware fail");
                    return;
                }

                global::App.Merging.DeviceAddress mainParameter = this.panel.b(this.panel.ao().B(), 0);
                global::App.Merging.DeviceAddress backupParameter = this.panel.b(this.panel.ao().b(), 0);

                // The length runs from the main block's start to the backup block's start, plus
                // 4096 bytes, so one read covers main, any gap and a 4096-byte backup block. For
                // example, main at 0x10000 and backup at 0x11000 give 0x2000 bytes.
                global::App.Merging.DeviceAddress parameterRange = new global::App.ParameterLinks.AddressRange(mainParameter.a(), backupParameter.a() - mainParameter.a() + 4096U);
                byte[] parameterData = this.panel.B(parameterRange);
                if (((global::App.Merging.DeviceLink)this.panel).A(parameterRange, 0U) != C.Checksum.a(0, parameterData, 0, parameterData.Length))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : read parameter fail");
                    return;
                }
                // This compares the device-reported checksums of the two blocks, not the buffer,
                // so a write that changed only one block fails here; both values print as four hex
                // digits.
                if (((global::App.Merging.DeviceLink)this.panel).A(mainParameter, 0U) != ((global::App.Merging.DeviceLink)this.panel).A(backupParameter, 0U))
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : main parameter is different from backup parameter\nmain:0x" 
                        + ((global::App.Merging.DeviceLink)this.panel).A(mainParameter, 0U).ToString("X4") + ", backup:0x" 
                        + ((global::App.Merging.DeviceLink)this.panel).A(backupParameter, 0U).ToString("X4") 
                        + "\n" + "General troubleshooting: write parameter to flash. Click Button [Write] in this tabPage");
                    return;
                }

                byte[] image = null;
                // The parameter argument is built from the whole range buffer, backup copy
                // included; a null from packer.a() is the only packing failure detected.
                global::f.y packer = new global::f.y(this.panel.ar(), (uint)this.panel.an().revision, this.panel.aa(), firmware.A(firmwareData), mainParameter.A(parameterData));
                if (packer != null && packer.a() != null) 
                {
                    image = packer.a();
                }
                else
                {
                    e.Result = new SaveResult(false, "Fail to generate wif : packed error");
                    return;
                }

                global::Firmware.FirmwareImage.WriteFile(path, image);

                e.Result = new SaveResult(true, "Save image OK");
                return;
            }
            catch (System.Exception)
            {
                e.Result = new SaveResult(false, "Fail to save image");
                return;
            }
            finally
            {
                ((global::App.Merging.DeviceLink)this.panel).A(100, 5);
            }
        }

        /// <summary>
        /// The success flag and message are fixed at construction, because the setters are private.
        /// </summary>
        public class SaveResult : C.BackgroundJob.JobResult
		{
            public SaveResult(bool succeeded, string message)
            {
                this.SetSucceeded(succeeded);
                this.SetMessage(message);
            }

            #region params
            bool succeeded;
            public bool Succeeded()
            {
                return succeeded;
            }
            void SetSucceeded(bool value)
            {
                succeeded = value;
            }

            string message;
            public string Message()
            {
                return message;
            }
            void SetMessage(string value)
            {
                message = value;
            }
            #endregion
        }
    }
}
