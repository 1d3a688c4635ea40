/*
 * Builds an image file from flash contents read off the pen and writes it with the serial number
 * as its file name. It reads recovery info for the slot chosen by the input mode, then the
 * firmware, parameter and, when applicable, pen-table regions, checking each against the device's
 * checksum before packing them with ConfigFiles.S. If recovery is requested or hall data is given,
 * a second packing step adds them. Every failure stops with a failing SaveImageResult, and
 * link.A(100, 5) runs in the finally block in all cases.
 */
using System;
using System.ComponentModel;

namespace App.Monitor
{
    class SaveImageTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;
        /// <summary>
        /// True only through the seven-argument constructor; it decides whether the model-name
        /// checksum reaches the packer.
        /// </summary>
        private bool isPWM;

        global::App.Merging.InputMode type;
        bool hasRecovery;
        global::Flash.PackOptions hall_var;
        uint hall_temp;
        string SN;
        string modelName;

        /// <summary>
        /// Short form: mode B, no recovery, no hall data, hall_temp 0, isPWM false, and the model
        /// name taken from pen.az().
        /// </summary>
        public SaveImageTask(global::App.ParameterLinks.PenDevice pen, string SN)
        {
            this.pen = pen;
            this.SN = SN;

            this.type = global::App.Merging.InputMode.B;
            this.hasRecovery = false;
            this.hall_var = null;
            this.hall_temp = 0;
            this.isPWM = false;
            this.modelName = pen.az();
        }

        public SaveImageTask(global::App.ParameterLinks.PenDevice pen, string SN, global::App.Merging.InputMode type, global::Flash.PackOptions hall_var, uint hall_temp, bool hasRecovery, string modelName)
        {
            this.pen = pen;
            this.SN = SN;

            this.type = type;
            this.hasRecovery = hasRecovery;
            this.hall_var = hall_var;
            this.hall_temp = hall_temp;
            this.isPWM = true;
            this.modelName = modelName;
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            string fileName = SN;
            global::App.Merging.DeviceLink link = pen;

            try
            {
                pen.a(link.at().C(), 100, 5);
                
                // The slot index is the mode's numeric value minus one, so a mode value of 1 maps
                // to slot 0.
                int n_slot = (int)type - 1; // user type to slot

                // 0x40 bytes are read starting 0x10 past the address ImageFile.a returns for the
                // pen's eup value; RecoveryInfo.A turns them into the values used below to locate
                // the parameter and pen-table regions.
                byte[] tmp = link.B(new global::App.ParameterLinks.AddressRange(global::DeviceAccess.ImageFile.a((int)pen.an().eup) + 0x10, 0x40));
                global::DeviceAccess.RecoveryInfo i = global::DeviceAccess.RecoveryInfo.A(pen, n_slot, tmp);

                global::App.Merging.DeviceAddress firmware_amt = pen.C(n_slot);
                byte[] firmware_buf = link.B(firmware_amt);
                // Each region gets the same check: link.A(range, 0u) from the device must equal
                // Checksum.a computed over the bytes just read; a mismatch sets a failure and
                // returns, and the finally block still runs.
                if (link.A(firmware_amt, 0u) != global::C.Checksum.a(0, firmware_buf, 0, firmware_buf.Length))
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : read firmware fail\neasy troubleshooting: write parameter to flash. Click Button [Write] in this tabPage ");
                    return;
                }

                global::App.Merging.DeviceAddress main_amt = pen.A(i.B(), n_slot, false);
                global::App.Merging.DeviceAddress bkup_amt = pen.A(i.b(), n_slot, false);
                // One read covers main and backup: it starts at main and runs to the backup start
                // plus 0x1000. For example, main at 0x20000 and backup at 0x21000 give a length of
                // 0x1000 + 0x1000 = 0x2000.
                global::App.Merging.DeviceAddress param_amt = new global::App.ParameterLinks.AddressRange(main_amt.a(), bkup_amt.a() - main_amt.a() + 0x1000); //0x1000 = 64*64 : 4K page aligenment
                byte[] param_buf = link.B(param_amt);

                if (link.A(param_amt, 0u) != global::C.Checksum.a(0, param_buf, 0, param_buf.Length))
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : read parameter fail");
                    return;
                }

                // Only checksums are compared here, not bytes; the message queries both again to
                // show them in hex.
                if (link.A(main_amt, 0u) != link.A(bkup_amt, 0u))
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : main parameter is different from backup parameter.\nmain:0x"
                        + link.A(main_amt, 0u).ToString("X4") + ", backup:0x" + link.A(bkup_amt, 0u).ToString("X4")
                        + "\nGeneral troubleshooting: write parameter to flash. Click Button [Write] in this tabPage");
                    return;
                }

                byte[] buf = null;
                global::ConfigFiles.S packageUtility;

                // The model-name checksum reaches the packer only on the PWM path; otherwise 0 is
                // passed in its place.
                uint uCusId = global::C.Checksum.A(modelName);
                uint uCtrlTblMask = 0;

                // The pen table is packed only when pen.aD() holds and the model is not
                // ZALNOZA8761AT. Otherwise null and a 0 flag are passed.
                if (pen.aD() && this.modelName != "ZALNOZA8761AT")
                {
                    // The pen table uses i.C() for the same slot and is checked like the other
                    // regions before being packed with flag 1.
                    global::App.Merging.DeviceAddress penTable_amt = pen.A(i.C(), n_slot, false);
                    byte[] penTable_buf = link.B(penTable_amt);
                    if (link.A(penTable_amt, 0u) != global::C.Checksum.a(0, penTable_buf, 0, penTable_buf.Length))
                    {
                        e.Result = new SaveImageResult(false, "Fail to generate wif : read pen table fail\nGeneral troubleshooting: Click Button [Wizard...] -> [Set Pen Table...] -> [Write to Flash]");
                        return;
                    }
                    if (isPWM)
                    {
                        uint val_minimum_pressure_down_bit = 0;
                        // The PWM and non-PWM calls differ only in the second-to-last argument,
                        // uCusId versus 0; the pressure value and uCtrlTblMask are both 0.
                        packageUtility = new global::ConfigFiles.S(pen.@as(), (uint)pen.an().eus, pen.aa(), firmware_amt.A(firmware_buf), main_amt.A(param_buf), penTable_amt.A(penTable_buf), 1, val_minimum_pressure_down_bit, uCusId, uCtrlTblMask);
                    }
                    else
                    {
                        packageUtility = new global::ConfigFiles.S(pen.@as(), (uint)pen.an().eus, pen.aa(), firmware_amt.A(firmware_buf), main_amt.A(param_buf), penTable_amt.A(penTable_buf), 1, 0, 0, 0);
                    }
                }
                else
                {
                    if (isPWM)
                    {
                        uint val_minimum_pressure_down_bit = 0;
                        // Same shape as above, but with no pen table and a flag of 0.
                        packageUtility = new global::ConfigFiles.S(pen.@as(), (uint)pen.an().eus, pen.aa(), firmware_amt.A(firmware_buf), main_amt.A(param_buf), null, 0, val_minimum_pressure_down_bit, uCusId, uCtrlTblMask);
                    }
                    else
                    {
                        packageUtility = new global::ConfigFiles.S(pen.@as(), (uint)pen.an().eus, pen.aa(), firmware_amt.A(firmware_buf), main_amt.A(param_buf), null, 0, 0, 0, 0);
                    }
                }

                // A null packer output counts as a packing failure.
                if (packageUtility != null && packageUtility.a() != null)
                    buf = packageUtility.a();
                else
                {
                    e.Result = new SaveImageResult(false, "Fail to generate wif : packed error");
                    return;
                }
                // Second packing pass; buf is replaced by the packer's new output only when A
                // returns true.
                if (hasRecovery || hall_var != null)
                {
                    byte[] buf_recovery = null;
                    if (hasRecovery)
                    {
                        // The recovery region always uses slot 0 with true as the last argument,
                        // unlike the slot-based regions, and is checked the same way.
                        global::App.Merging.DeviceAddress recovery_amt = pen.A(pen.ao().D(), 0, true);
                        buf_recovery = link.B(recovery_amt);
                        if (link.A(recovery_amt, 0u) != global::C.Checksum.a(0, buf_recovery, 0, buf_recovery.Length))
                        {
                            e.Result = new SaveImageResult(false, "Fail to generate wif : read recovery fail");
                            return;
                        }
                        if (packageUtility.A(pen.@as(), 0, recovery_amt.A(buf_recovery), hall_temp, hall_var))
                        {
                            buf = packageUtility.a();
                        }
                        else
                        {
                            e.Result = new SaveImageResult(false, "Fail to generate wif : packed error 2");
                            return;
                        }
                    }
                    else
                    {
                        // Without recovery, a false return stops the job before a file is
                        // written.
                        if (packageUtility.A(0, 0, null, hall_temp, hall_var))
                        {
                            buf = packageUtility.a();
                        }
                        else
                        {
                            e.Result = new SaveImageResult(false, "Fail to generate wif : packed error 2");
                            return;
                        }
                    }
                }

                // Reached only after every check and packing step has succeeded; the file name is
                // the serial number unchanged.
                global::DeviceAccess.ImageFile.A(fileName, buf);
                e.Result = new SaveImageResult(true, "Save image OK");
            }
            catch (Exception ex)
            {
                // Exceptions become a failing result and are not rethrown, so callers see errors
                // only through SaveImageResult.
                e.Result = new SaveImageResult(false, "Fail to save image: " + ex.Message);
            }
            finally
            {
                link.A(100, 5);
            }
        }

        public class SaveImageResult : global::C.BackgroundJob.JobResult
        {
            bool b_result;
            string s_description;

            public bool Succeeded { get { return b_result; } private set { b_result = value; } }
            public string Message { get { return s_description; } private set { s_description = value; } }

            public SaveImageResult(bool r, string des)
            {
                Succeeded = r;
                Message = des;
            }
        }
    }
}
