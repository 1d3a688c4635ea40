/*
 * Reads a block of delta-image statistics from the device. It switches the device to Measurement
 * mode, sends a command chosen by delta_mode, and writes the switch config. It then reads an
 * ImageStatistics structure that follows a 4-byte header. The result keeps the structure and the
 * read flag. The device gets one more Write before the result is returned.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using App.FlashImage;
using App.Sync;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;

namespace ElectrodeChecks {
    class DeltaImageCheck
        : WorkerJob {
        private int delta_mode;
        private DeltaConfig mp_switch;
        public DeltaImageCheck(int delta_mode, DeltaConfig mp_switch)
            : base("Delta image check") {
                // delta_mode is clamped to the range 0 to 3, so the command sent is 16 to 19; for
                // example, 7 becomes 3 and sends 19.
                if (delta_mode < 0) delta_mode = 0;
                if (delta_mode > 3) delta_mode = 3;
            this.delta_mode = delta_mode;
            this.mp_switch = mp_switch;
        }
        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {
            DeviceContext dev =mpdev as DeviceContext;
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            dev.WriteMode(dev.ModeInfo.Measurement, 100, 5);
            dev.SendCommand((DeviceCommand)(16 + this.delta_mode));
            dev.CreateLogger().WriteSignal(mp_switch);
            bool isOK;
            ImageStatistics log;
            // Requests the 4-byte header plus the marshalled size of ImageStatistics, and decodes
            // the structure from offset 4.
            BufferHelper.ToStructure<ImageStatistics>(dev.CreateLogger().Read(out isOK, 4 + Marshal.SizeOf(typeof(ImageStatistics))),
                4, out log);
            sw.Stop();
            // A failed read fails the check.
            DeltaImageResult result = new DeltaImageResult(dev, this, isOK, log);
            // This Write runs after the result is built, so its outcome does not change the
            // verdict.
            dev.Write(100, 5);
            return result;
        }
        public class DeltaImageResult : CheckOutcome {
            private ImageStatistics log;
            public DeltaImageResult(DeviceContext device, DeltaImageCheck dic, bool isRight, ImageStatistics log)
                : base(dic.GetDescription(), device, isRight, TestCategory.DETAIL, false, "") {
                this.log = log;
            }
            public override string Render(int level) {
                // Level 2, which Summary uses, gives the structure's own text. Other levels give a
                // one-line digest of the delta, processed-max and count fields.
                if (level == 2) {
                    return log.ToString();
                }
                StringBuilder info = new StringBuilder();
                info.AppendFormat(" Delta(L/In/R): ({0}, {1}), ({2}, {3}), ({4}, {5})",
                                 log.DeltaMaxLeft, log.DeltaMinLeft,
                                 log.DeltaMaxInner, log.DeltaMinInner,
                                 log.DeltaMaxRight, log.DeltaMinRight);
                info.AppendFormat("; Proc Max(L/In/R): ({0}, {1}, {2})",
                                  log.ProcessedMaxLeft, log.ProcessedMaxInner, log.ProcessedMaxRight);
                info.AppendFormat("; MinCnt(L/In/R): ({0}, {1}, {2})",
                                  log.EdgeDa1MaxLeft, log.InnerDa1Max, log.EdgeDa1MaxRight);
                return info.ToString();
            }
            public override string Summary() {
                return Render(2);
            }
            public ImageStatistics GetReading() {
                return log;
            }
        }
    }
}
