/*
 * Builds an image file from data fetched off the device and writes it to path, producing a
 * SaveImageResult with a success flag and message in every case. It fetches the firmware, then a
 * block covering the main and backup parameter areas, then, on some devices, a pen table. Each
 * block is checked against the value the device reports before all are passed to WifBuilder.
 * Optional recovery data and pack options are added with a second builder call before FileStore.A
 * writes the bytes. Thrown and detected failures alike end as a result, and A(100, 5) runs in the
 * finally block.
 */
namespace ConfigFiles
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using Flash;
    using System;
    using System.ComponentModel;

    internal class SaveImageWorker : BackgroundJob
    {
        private PenDevice device;
        private string path;
        private InputMode inputMode;
        private bool includeRecovery;
        private PackOptions packOptions;
        private uint packValue;
        private uint imageType;
        private string chipName;

        /// <summary>
        /// Defaults: InputMode.a, no recovery, no pack options, imageType 7 and the chip name from
        /// BA().
        /// </summary>
        public SaveImageWorker(PenDevice device, string path)
        {
            this.device = device;
            this.path = path;
            this.inputMode = InputMode.a;
            this.includeRecovery = false;
            this.packOptions = null;
            this.packValue = 0u;
            this.imageType = 7u;
            this.chipName = this.device.BA();
        }

        public SaveImageWorker(PenDevice device, string path, PackOptions packOptions, uint packValue, bool includeRecovery = false)
        {
            this.device = device;
            this.path = path;
            this.inputMode = InputMode.a;
            this.includeRecovery = includeRecovery;
            this.packOptions = packOptions;
            this.packValue = packValue;
            this.imageType = 7u;
            this.chipName = this.device.BA();
        }

        /// <summary>
        /// The only constructor that takes the chip name and image type from the caller instead of
        /// BA() and 7.
        /// </summary>
        public SaveImageWorker(PenDevice device, string path, InputMode inputMode, PackOptions packOptions, uint packValue, uint imageType, bool includeRecovery, string chipName)
        {
            this.device = device;
            this.path = path;
            this.inputMode = inputMode;
            this.includeRecovery = includeRecovery;
            this.packOptions = packOptions;
            this.packValue = packValue;
            this.imageType = imageType;
            this.chipName = chipName;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            string targetPath = this.path;
            try
            {
                this.device.a(((DeviceLink)this.device).at().C(), 100, 5);
                // Turns the enum into a zero-based index: an input mode whose value is 1 gives
                // index 0.
                int index = (int)this.inputMode - 1;
                // The layout is built from 64 bytes starting 16 past the address FileStore.a gives
                // for the device's dvj value.
                WifLayout layout = WifLayout.A(this.device, index, ((DeviceLink)this.device).B(new AddressRange(FileStore.a((int)this.device.an().dvj) + 16u, 64u)));
                DeviceAddress firmwareAddress = this.device.C(index);
                byte[] firmware = ((DeviceLink)this.device).B(firmwareAddress);
                // Each fetched block is checked the same way: the value device.A reports for the
                // address must equal Checksum.a over the bytes, otherwise the job stops with a
                // failure result.
                if (this.device.A(firmwareAddress, 0u) != Checksum.a(0, firmware, 0, firmware.Length))
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : read firmware fail");
                    return;
                }
                DeviceAddress mainParameter = this.device.A(layout.B(), -1, false);
                DeviceAddress backupParameter = this.device.A(layout.b(), -1, false);
                // One range spans from the main parameter start to 4096 past the backup start; for
                // starts 0x10000 and 0x11000 its length argument is 0x1000 + 4096 = 0x2000.
                DeviceAddress parameterRange = new AddressRange(mainParameter.a(), backupParameter.a() - mainParameter.a() + 4096u);
                byte[] parameters = ((DeviceLink)this.device).B(parameterRange);
                if (this.device.A(parameterRange, 0u) != Checksum.a(0, parameters, 0, parameters.Length))
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : read parameter fail");
                    return;
                }
                // Both copies must agree on the device-reported value; the message shows each in
                // four hex digits.
                if (this.device.A(mainParameter, 0u) != this.device.A(backupParameter, 0u))
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : main parameter is different from backup parameter \nmain:0x" + this.device.A(mainParameter, 0u).ToString("X4") + ", backup:0x" + this.device.A(backupParameter, 0u).ToString("X4") + "\nGeneral troubleshooting: write parameter to flash. Click Button [Write] in this tabPage");
                    return;
                }
                byte[] image = null;
                WifBuilder builder;
                // Checksum.A of chipName goes into the builder as the chip id.
                uint chipId = Checksum.A(this.chipName);
                uint reserved = 0u;
                // A pen table is included only when aD() is true and the chip name differs from
                // the one named here; otherwise null and 0u take the place of the pen table and
                // its flag.
                if (this.device.aD() && this.chipName != "ZALNOZA8762AT")
                {
                    DeviceAddress penTableAddress = this.device.A(layout.C(), index, false);
                    byte[] penTable = ((DeviceLink)this.device).B(penTableAddress);
                    if (this.device.A(penTableAddress, 0u) != Checksum.a(0, penTable, 0, penTable.Length))
                    {
                        e.Result = new SaveImageResult(false, "Fail to generate wif : read pen table fail\nGeneral troubleshooting: Click Button [Wizard...] -> [Set Pen Table...] -> [Write to Flash]");
                        return;
                    }
                    builder = new WifBuilder(this.device.@as(), (uint)this.device.an().dvm, this.device.aa(), firmwareAddress.A(firmware), mainParameter.A(parameters), penTableAddress.A(penTable), 1u, this.imageType, chipId, reserved);
                }
                else
                {
                    builder = new WifBuilder(this.device.@as(), (uint)this.device.an().dvm, this.device.aa(), firmwareAddress.A(firmware), mainParameter.A(parameters), (ImageData)null, 0u, this.imageType, chipId, reserved);
                }
                // A null from builder.a() ends the job with a packing failure.
                if (builder != null && builder.a() != null)
                {
                    image = builder.a();
                }
                else
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : packed error");
                    return;
                }
                // When recovery or pack options are requested, builder.A repacks and builder.a()
                // is read again for the final bytes; a false return ends with a failure result.
                if (this.includeRecovery || this.packOptions != null)
                {
                    if (builder != null)
                    {
                        byte[] recovery = null;
                        if (this.includeRecovery)
                        {
                            // The recovery lookup uses index 0 and true, unlike the parameter
                            // lookups, and is checked like the other blocks.
                            DeviceAddress recoveryAddress = this.device.A(this.device.ao().D(), 0, true);
                            recovery = ((DeviceLink)this.device).B(recoveryAddress);
                            if (this.device.A(recoveryAddress, 0u) != Checksum.a(0, recovery, 0, recovery.Length))
                            {
                                e.Result = new SaveImageResult(false, "Fail to generate wif : read recovery fail");
                                return;
                            }
                            if (builder.A(this.device.@as(), 0u, recoveryAddress.A(recovery), this.packValue, this.packOptions))
                            {
                                image = builder.a();
                            }
                            else
                            {
                                e.Result = new SaveImageResult(false, "Fail to generate wif : packed error 2");
                                return;
                            }
                        }
                        else
                        {
                            // Without recovery the call gets 0u, 0u and a null image in place of
                            // the recovery arguments.
                            if (builder.A(0u, 0u, (ImageData)null, this.packValue, this.packOptions))
                            {
                                image = builder.a();
                            }
                            else
                            {
                                e.Result = new SaveImageResult(false, "Fail to generate wif : packed error 2");
                                return;
                            }
                        }
                    }
                }
                // Reached only after every check passes; the success result is set once the write
                // returns.
                FileStore.A(targetPath, image);
                e.Result = new SaveImageResult(true, "Save image OK");
            }
            catch (Exception ex)
            {
                // Any exception, including one from FileStore.A, becomes a failure result carrying
                // its message, so callers read GetSuccess instead of catching.
                e.Result = new SaveImageResult(false, "Fail to save image: " + ex.Message);
            }
            finally
            {
                ((DeviceLink)this.device).A(100, 5);
            }
        }

        public class SaveImageResult : JobResult
        {
            private bool success;
            private string message;

            public bool GetSuccess()
            {
                return this.success;
            }

            private void SetSuccess(bool success)
            {
                this.success = success;
            }

            public string GetMessage()
            {
                return this.message;
            }

            private void SetMessage(string message)
            {
                this.message = message;
            }

            public SaveImageResult(bool success, string message)
            {
                this.SetSuccess(success);
                this.SetMessage(message);
            }
        }
    }
}
