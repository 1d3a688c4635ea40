/*
 * Background task that builds a file image from device contents and writes it to fileName. It
 * reads the firmware bytes, then a range covering the main and backup parameter requests. Each
 * read is checked against DeviceConnection.A, and the main and backup values must agree. If all
 * checks pass, it builds a ResponsePacket and writes its Payload. Every outcome is reported as a
 * SaveResult rather than thrown.
 */
namespace DeviceAccess {
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using ChipConfig;
    using Control;
    using Capture;
    using CheckFramework;

    internal class SaveImageWorker : BackgroundTask {
        private IDevice device;
        private string fileName;

        public SaveImageWorker(IDevice device, string fileName) {
            this.device = device;
            this.fileName = fileName;
        }

        /// <summary>
        /// Every early return still runs the finally block, so the closing device call happens on
        /// success, on each failure result and on any exception.
        /// </summary>
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e) {
            string text = this.fileName;
            try {
                this.device.a(((DeviceConnection) this.device).aR().C(), 100, 5);
                IPenRequest firmwareRequest = this.device.b(this.device.am().a(), 0);
                byte[] buffer1 = this.device.b(firmwareRequest);
                // The read is accepted only when DeviceConnection.A for the request equals
                // Capture.i.a computed over all bytes just read. A mismatch ends the task with a
                // failure result instead of throwing.
                if (((DeviceConnection) this.device).A(firmwareRequest) != Capture.i.a(0, buffer1, 0, buffer1.Length)) {
                    e.Result = new SaveResult(false, "Fail to generate wif : read firmware fail");
                    return;
                }
                IPenRequest mainRequest = this.device.b(this.device.am().B(), 0);
                IPenRequest backupRequest = this.device.b(this.device.am().b(), 0);
                // The length is backupRequest.a() − mainRequest.a() + 0x1000. For example, if
                // mainRequest.a() is 0x10000 and backupRequest.a() is 0x11000, the length is
                // 0x2000, which reaches 0x1000 past the backup start.
                IPenRequest parameterRequest = new ReadRequest(mainRequest.a(), backupRequest.a() - mainRequest.a() + 0x1000);
                byte[] buffer2 = this.device.b(parameterRequest);
                if (((DeviceConnection) this.device).A(parameterRequest) != Capture.i.a(0, buffer2, 0, buffer2.Length)) {
                    e.Result = new SaveResult(false, "Fail to generate wif : read parameter fail");
                    return;
                }
                // This check needs no extra read: it compares the two values DeviceConnection.A
                // returns for the main and backup requests.
                if (((DeviceConnection) this.device).A(mainRequest) != ((DeviceConnection) this.device).A(backupRequest)) {
                    e.Result = new SaveResult(false, "Fail to generate wif : main parameter is different from backup parameter");
                    return;
                }
                byte[] buffer3 = null;
                // The full span read above, buffer2, is handed over together with mainRequest. The
                // firmware bytes go with firmwareRequest.
                ResponsePacket packet = new ResponsePacket(this.device.ap(), (uint) this.device.al().MinorRevision, this.device.Z(), firmwareRequest.A(buffer1), mainRequest.A(buffer2));
                if ((packet == null) || (packet.Payload() == null)) {
                    e.Result = new SaveResult(false, "Fail to generate wif : packed error");
                    return;
                }
                buffer3 = packet.Payload();
                // Device.v.A receives the target file name and the packet payload. An exception
                // from it is caught below and reported as the generic failure.
                Device.v.A(text, buffer3);
                e.Result = new SaveResult(true, "Save image OK");
                return;
            }
            catch (Exception) {
                // Any exception, including the InvalidCastException from a device that is not a
                // DeviceConnection, becomes this single message, so the original exception details
                // are not kept.
                e.Result = new SaveResult(false, "Fail to save image");
                return;
            }
            finally {
                ((DeviceConnection) this.device).A(100, 5);
            }
        }

        /// <summary>
        /// Immutable outcome of the task: Success tells the caller whether to trust the saved file,
        /// and Message holds text for the user.
        /// </summary>
        public class SaveResult : BackgroundTask.TaskResultBase {
            private bool success;
            private string message;

            public SaveResult(bool success, string message) {
                this.SetSuccess(success);
                this.SetMessage(message);
            }

            [SpecialName]
            public bool Success() {
                return this.success;
            }

            [SpecialName]
            private void SetSuccess(bool value) {
                this.success = value;
            }

            [SpecialName]
            public string Message() {
                return this.message;
            }

            [SpecialName]
            private void SetMessage(string value) {
                this.message = value;
            }
        }
    }
}
