/*
 * Runs the pen sync test of a ThresholdMapLoader: sensing then measurement mode, six pen scans
 * whose start lines step by 14; the CD groups take their rows from the first four scans and the
 * CS groups from all six, and every value must lie within the loader's min / max rows.
 */
using System.Collections.Generic;
using System.Text;
using App.Merging;
using App.ParameterLinks;
using ConfigFiles;
using C;
using Inspection.Core;

namespace Firmware2
{
    class PenSyncRunner : IMapView
    {
        private static readonly string[] Groups = { "BC/T/CD", "BC/R/CD", "PT/T/CD", "PT/R/CD", "PR/T/CD", "PR/R/CD", "HFBC/T/CD", "HFBC/R/CD",
            "BC/T/CS", "BC/R/CS", "PT/T/CS", "PT/R/CS", "PR/T/CS", "PR/R/CS", "HFBC/T/CS", "HFBC/R/CS" };

        private readonly ThresholdMapLoader info;

        public PenSyncRunner(ThresholdMapLoader info)
            : base("Sync Test")
        {
            this.info = info;
        }

        public override IMapView.TestOutcome Execute(DeviceLink link, IControlHost host)
        {
            Acquisition device = link as Acquisition;
            if (!device.EnterMode(device.Modes().SensingMode(), 100, 5))
                return new DiscoveryRunner.DiscoveryResult(device, this, false, "Set device to Sensing mode fail");
            if (!device.EnterMode(device.Modes().MeasurementMode(), 100, 5))
                return new DiscoveryRunner.DiscoveryResult(device, this, false, "Set device to Measurement mode fail");

            List<ushort[][]> blocks = new List<ushort[][]>();
            for (int scan = 0; scan < 6; scan++)
            {
                ushort[][] block = device.TestCommands().RunPenScan(0x40, 14 * scan, 14 * scan, 14);
                if (block == null)
                    return new DiscoveryRunner.DiscoveryResult(device, this, false, "Scan result is Null");
                blocks.Add(block);
            }

            List<ushort[]>[] min = { info.BcTCdMinRows(), info.BcRCdMinRows(), info.PtTCdMinRows(), info.PtRCdMinRows(), info.PrTCdMinRows(), info.PrRCdMinRows(), info.HfbcTCdMinRows(), info.HfbcRCdMinRows(),
                info.BcTCsMinRows(), info.BcRCsMinRows(), info.PtTCsMinRows(), info.PtRCsMinRows(), info.PrTCsMinRows(), info.PrRCsMinRows(), info.HfbcTCsMinRows(), info.HfbcRCsMinRows() };
            List<ushort[]>[] max = { info.BcTCdMaxRows(), info.BcRCdMaxRows(), info.PtTCdMaxRows(), info.PtRCdMaxRows(), info.PrTCdMaxRows(), info.PrRCdMaxRows(), info.HfbcTCdMaxRows(), info.HfbcRCdMaxRows(),
                info.BcTCsMaxRows(), info.BcRCsMaxRows(), info.PtTCsMaxRows(), info.PtRCsMaxRows(), info.PrTCsMaxRows(), info.PrRCsMaxRows(), info.HfbcTCsMaxRows(), info.HfbcRCsMaxRows() };

            // The maps must hold one row per scan a group reads (4 CD, 6 CS).
            if (min[0].Count != 4)
                return new DiscoveryRunner.DiscoveryResult(device, this, false, "Scan result and Thold size mismatch.");

            StringBuilder errors = new StringBuilder();
            bool pass = true;
            for (int g = 0; g < Groups.Length; g++)
            {
                for (int row = 0; row < min[g].Count; row++)
                    pass &= DiscoveryRunner.CheckRange(min[g][row], max[g][row], blocks[row][g], Groups[g], errors);
            }
            return new DiscoveryRunner.DiscoveryResult(device, this, pass, errors.ToString().Trim().TrimEnd(','));
        }
    }
}
