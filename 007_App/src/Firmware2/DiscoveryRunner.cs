/*
 * Runs the pen discovery test: the device goes to sensing and then to measurement mode, one pen
 * scan gives the BC and PT values of the CD and CS lines, and each value must lie within the
 * DiscoveryTest's min / max maps (bounds included).
 */
using System.Text;
using App.Merging;
using App.ParameterLinks;
using ConfigFiles;
using C;
using Inspection.Core;

namespace Firmware2
{
    class DiscoveryRunner : IMapView
    {
        private readonly DiscoveryTest thold;

        public DiscoveryRunner(DiscoveryTest thold)
            : base("Discovery Test")
        {
            this.thold = thold;
        }

        public override IMapView.TestOutcome Execute(DeviceLink link, IControlHost host)
        {
            Acquisition device = link as Acquisition;
            if (!device.EnterMode(device.Modes().SensingMode(), 100, 5))
                return new DiscoveryResult(device, this, false, "Set device to Sensing mode fail");
            if (!device.EnterMode(device.Modes().MeasurementMode(), 100, 5))
                return new DiscoveryResult(device, this, false, "Set device to Measurement mode fail");

            // One scan from line 0: group 0 / 2 are the CD BC / PT values, group 8 / 10 the CS ones.
            ushort[][] scan = device.TestCommands().RunPenScan(0x40, 0, 0, thold.BcCsMin.Length);
            if (scan == null)
                return new DiscoveryResult(device, this, false, "Scan result is Null");
            if (thold.BcCdMin.Length > scan[0].Length)
                return new DiscoveryResult(device, this, false, "Scan result and Thold size mismatch.");

            StringBuilder errors = new StringBuilder();
            bool pass = CheckRange(thold.BcCdMin, thold.BcCdMax, scan[0], "BC/CD", errors);
            pass &= CheckRange(thold.PtCdMin, thold.PtCdMax, scan[2], "PT/CD", errors);
            pass &= CheckRange(thold.BcCsMin, thold.BcCsMax, scan[8], "BC/CS", errors);
            pass &= CheckRange(thold.PtCsMin, thold.PtCsMax, scan[10], "PT/CS", errors);
            return new DiscoveryResult(device, this, pass, errors.ToString().Trim().TrimEnd(','));
        }

        /// <summary>
        /// min[i] &lt;= value &lt;= max[i] for every entry of the map; failing cells are written as
        /// "label:[index]value, ".
        /// </summary>
        internal static bool CheckRange(ushort[] min, ushort[] max, ushort[] values, string label, StringBuilder errors)
        {
            bool pass = true;
            for (int i = 0; i < min.Length; i++)
            {
                if (values[i] < min[i] || values[i] > max[i])
                {
                    if (pass)
                        errors.AppendFormat("{0}:", label);
                    errors.AppendFormat("[{0}]{1}, ", i, values[i]);
                    pass = false;
                }
            }
            return pass;
        }

        public class DiscoveryResult : IMapView.TestOutcome
        {
            public DiscoveryResult(Acquisition device, IMapView test, bool passed, string message)
                : base(test.GetName(), device, passed, TestKinds.General, false, message)
            {
            }

            public override string Format(int level)
            {
                return "# " + ((ReportEntry.TestResult)this).TestName() + "\r\n" + (this.Passed() ? "Pass" : "Fail") + "\r\n" + this.Message() + "\r\n";
            }
        }
    }
}
