/*
 * Reads a firmware image back from a pen device's flash and packs it into a WifFile saved to disk,
 * as a background task. DoWork puts the device in flash mode and reads the open-information block
 * to find the other regions. It then reads the firmware, the span from the main parameter to the
 * backup parameter and, if the device has one, the pen table. Each read is checked against the
 * checksum the device reports. The blocks are packed into a WifFile, which can be rewritten with a
 * recovery block or packet settings before it is written out. The outcome goes into args.Result as
 * an ImageSaveResult, and the finally block resets the device mode.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Control;

namespace Channels
{
    class ImageSaver : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        string savePath;
        /// <summary>
        /// Its integer value minus one is the open-information version used for every region lookup
        /// in DoWork; the short constructor sets TouchAxis.Y.
        /// </summary>
        TouchAxis version;
        bool addRecovery;
        Hardware.Layouts.PacketSettings packetSettings;
        uint calibrationVersion;
        /// <summary>
        /// Only the full constructor sets this; when it is false, the three calibration values
        /// passed to WifFile are all zero.
        /// </summary>
        bool isAutoLoadPenCalibrationTable_CalibrationX;
        /// <summary>
        /// Parsed by Capture.Checksum.ParseValue into the first calibration value; the short
        /// constructor takes it from the device.
        /// </summary>
        string ghostTypes;
        /// <summary>
        /// Turns the recovery block off, passes no packet settings and uses calibration version 0,
        /// so no second packing pass runs; the auto-load flag keeps its default of false.
        /// </summary>
        public ImageSaver(CheckFramework.PenDevice t, string save_path)
        {
            device = t;
            savePath = save_path;
            version = TouchAxis.Y;
            addRecovery = false;
            packetSettings = null;
            calibrationVersion = 0;
            ghostTypes = t.GetGhostTypes();
        }
        /// <summary>
        /// Sets every option, and sets the auto-load flag so that calibration values are packed
        /// into the image.
        /// </summary>
        public ImageSaver(CheckFramework.PenDevice t, string save_path, TouchAxis version, Hardware.Layouts.PacketSettings packetSettings, uint calibrationVersion, bool addRecovery, string ghostTypes)
        {
            device = t;
            savePath = save_path;
            this.version = version;
            this.addRecovery = addRecovery;
            this.packetSettings = packetSettings;
            this.calibrationVersion = calibrationVersion;
            isAutoLoadPenCalibrationTable_CalibrationX = true;
            this.ghostTypes = ghostTypes;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            string file_path = savePath;
            try
            {
                // Flash mode is entered before any read, and the finally block resets the mode
                // even after an early return.
                device.ChangeMode(device.GetModes().Flash(), 100, 5);
                int oi_version = (int)this.version - 1;
                // Reads 64 bytes starting 16 bytes past the info address for this chip type;
                // OpenInformation parses them into the parameter, backup-parameter and pen-table
                // addresses used below.
                byte[] buffer_openinformation = device.ReadFlash(new CheckFramework.ReadRequest(Datasets.ImageUtil.GetInfoAddress((int)device.GetChipInfo().IcType) + 16, 64));
                Datasets.OpenInformation openInfo = Datasets.OpenInformation.Parse(device, oi_version, buffer_openinformation);
                IPenRequest firmwareRequest = device.GetFirmwareRequest(oi_version);
                byte[] bufferFirmware = device.ReadFlash(firmwareRequest);
                // A region is accepted only if the checksum computed over the bytes read equals
                // the one the device reports for the same request; on a mismatch the task returns
                // a failure result and writes no file.
                if (device.GetChecksum(firmwareRequest) != Capture.Checksum.Compute(0, bufferFirmware, 0, bufferFirmware.Length))
                {
                    args.Result = new ImageSaveResult(false, "Fail to generate wif : read firmware fail");
                    return;
                }
                IPenRequest mainParameter = device.GetRequest(openInfo.GetParameterAddress(), oi_version, false);
                IPenRequest backupParameter = device.GetRequest(openInfo.GetBackupParameterAddress(), oi_version, false);
                // One read covers the main parameter through to the end of the backup: its length
                // is the address gap plus 4096. With main at 0x8000 and backup at 0x9000 it reads
                // 0x1000 + 4096 = 8192 bytes.
                IPenRequest parameterRequest = new CheckFramework.ReadRequest(mainParameter.GetAddress(), backupParameter.GetAddress() - mainParameter.GetAddress() + 4096);
                byte[] bufferParameter = device.ReadFlash(parameterRequest);
                if (device.GetChecksum(parameterRequest) != Capture.Checksum.Compute(0, bufferParameter, 0, bufferParameter.Length))
                {
                    args.Result = new ImageSaveResult(false, "Fail to generate wif : read parameter fail");
                    return;
                }
                // Even after a good read, the two copies must agree: the device's checksums for
                // main and backup are compared and both are shown in hex when they differ.
                if (device.GetChecksum(mainParameter) != device.GetChecksum(backupParameter))
                {
                    args.Result = new ImageSaveResult(false, "Fail to generate wif : main parameter is different from backup parameter.\nmain:0x" + device.GetChecksum(mainParameter).ToString("X4") + ", backup:0x" + device.GetChecksum(backupParameter).ToString("X4") + "\neasy troubleshooting: write parameter to flash and write pen table to flash.");
                    return;
                }
                byte[] raw_data = null;
                WifFile image;
                uint calibration_X = Capture.Checksum.ParseValue(ghostTypes);
                uint calibration_Y = 0;
                // With a pen table, the seventh WifFile argument is 1 and the table block is
                // included; without one it is 0 and the block is null.
                if (device.HasPenTable())
                {
                    IPenRequest penTableRequest = device.GetRequest(openInfo.GetPenTableAddress(), oi_version, false);
                    byte[] bufferPenTable = device.ReadFlash(penTableRequest);
                    if (device.GetChecksum(penTableRequest) != Capture.Checksum.Compute(0, bufferPenTable, 0, bufferPenTable.Length))
                    {
                        args.Result = new ImageSaveResult(false, "Fail to generate wif : read pen table fail");
                        return;
                    }
                    // Z and Y stay 0 and only X carries a value parsed from ghostTypes.
                    if (isAutoLoadPenCalibrationTable_CalibrationX)
                    {
                        uint calibration_Z = 0;
                        image = new WifFile(device.GetFormatVersion(), (uint)device.GetChipInfo().ProductId, device.GetDeviceType(), firmwareRequest.CreateBlock(bufferFirmware), mainParameter.CreateBlock(bufferParameter), penTableRequest.CreateBlock(bufferPenTable), 1u, calibration_Z, calibration_X, calibration_Y);
                    }
                    else
                    {
                        image = new WifFile(device.GetFormatVersion(), (uint)device.GetChipInfo().ProductId, device.GetDeviceType(), firmwareRequest.CreateBlock(bufferFirmware), mainParameter.CreateBlock(bufferParameter), penTableRequest.CreateBlock(bufferPenTable), 1u, 0u, 0u, 0u);
                    }
                }
                else
                {
                    if (isAutoLoadPenCalibrationTable_CalibrationX)
                    {
                        uint calibration_Z = 0;
                        image = new WifFile(device.GetFormatVersion(), (uint)device.GetChipInfo().ProductId, device.GetDeviceType(), firmwareRequest.CreateBlock(bufferFirmware), mainParameter.CreateBlock(bufferParameter), null, 0u, calibration_Z, calibration_X, calibration_Y);
                    }
                    else
                    {
                        image = new WifFile(device.GetFormatVersion(), (uint)device.GetChipInfo().ProductId, device.GetDeviceType(), firmwareRequest.CreateBlock(bufferFirmware), mainParameter.CreateBlock(bufferParameter), null, 0u, 0u, 0u, 0u);
                    }
                }
                // A null image or null packed data means packing failed, and nothing is saved.
                if (image != null && image.GetData() != null)
                {
                    raw_data = image.GetData();
                }
                else
                {
                    args.Result = new ImageSaveResult(false, "Fail to generate wif : packed error");
                    return;
                }
                // The second packing pass runs only when a recovery block or packet settings were
                // asked for; otherwise the data from the first pass is saved as it is.
                if (addRecovery || packetSettings != null)
                {
                    byte[] buffer_recovery = null;
                    if (addRecovery)
                    {
                        // The recovery region is found through the flash layout with version 0,
                        // not through the open-information version used for the other regions.
                        IPenRequest recoveryRequest = device.GetRequest(device.GetFlashLayout().GetRecoveryAddress(), 0, true);
                        buffer_recovery = device.ReadFlash(recoveryRequest);
                        if (device.GetChecksum(recoveryRequest) != Capture.Checksum.Compute(0, buffer_recovery, 0, buffer_recovery.Length))
                        {
                            args.Result = new ImageSaveResult(false, "Fail to generate wif : read recovery fail");
                            return;
                        }
                        // Rewrite changes the image in place, so GetData is called again; a false
                        // return ends the task without saving.
                        bool af = image.Rewrite(device.GetFormatVersion(), 0u, recoveryRequest.CreateBlock(buffer_recovery), calibrationVersion, this.packetSettings);
                        if (af)
                        {
                            raw_data = image.GetData();
                        }
                        else
                        {
                            args.Result = new ImageSaveResult(false, "Fail to generate wif : packed error 2");
                            return;
                        }
                    }
                    else
                    {
                        // If this rewrite fails nothing is saved, as in the recovery path.
                        bool af = image.Rewrite(0u, 0u, null, calibrationVersion, this.packetSettings);
                        if (af)
                        {
                            raw_data = image.GetData();
                        }
                        else
                        {
                            args.Result = new ImageSaveResult(false, "Fail to generate wif : packed error 2");
                            return;
                        }
                    }
                }
                // The file is written only after every read, check and packing step has passed.
                Datasets.ImageUtil.WriteFile(file_path, raw_data);
                args.Result = new ImageSaveResult(true, "Save image OK");
                return;
            }
            catch (Exception ex)
            {
                // Exceptions, including a failed mode change, are turned into a failure result and
                // not rethrown, unlike the scan tasks.
                args.Result = new ImageSaveResult(false, "Fail to save image: " + ex.Message);
                return;
            }
            finally
            {
                // Runs on every path, so the device always leaves flash mode.
                device.ResetMode(100, 5);
            }
        }
        /// <summary>
        /// Succeeded and Message are set once in the constructor; Message holds the failure reason
        /// or the success text.
        /// </summary>
        public class ImageSaveResult : Capture.BackgroundTask.TaskResultBase
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public ImageSaveResult(bool result, string message)
            {
                this.Succeeded = result;
                this.Message = message;
            }
        }
    }
}
