/*
 * Runs the initialization step: it sends one command to a ScanDevice and, on success, wraps it in
 * a result that carries only the step name and the device.
 */
using App.Merging;
using App.ParameterLinks;
using C;
using ConfigFiles;
using System;
namespace PenSync
{
    class MpInitialization : InitTestBase
    {
        /// <summary>Initializes a new instance of the <see cref="MpInitialization" /> class.</summary>
        public MpInitialization()
            : base("MP initialization")
        {
        }

        /// <summary>
        /// A link that is not a ScanDevice throws ArgumentException. If the command returns false,
        /// the step returns null rather than a failed result.
        /// </summary>
        public override ReportEntry.TestResult A(DeviceLink link)
        {
            if (!(link is ScanDevice))
            {
                throw new ArgumentException();
            }
            ScanDevice cs = link as ScanDevice;

            if (!cs.A(cs.at().E(), 1000, 5))
            {
                return null;
            }

            return new MpInitializationResult(cs, this);
        }

        public class MpInitializationResult : ReportEntry.TestResult
        {
            public MpInitializationResult(DeviceLink cs, MpInitialization test)
                : base(test.A(), cs)
            {
            }
        }
    }
}
