/*
 * Runs the delta image check. It switches the device into an image mode picked by a clamped top
 * setting, sends the delta settings and reads back one DeltaResult structure. The structure is
 * wrapped in a DeltaImageResult, which prints either the structure's own text or a one-line
 * summary of delta, maximum and minimum-count figures.
 */
using App.Merging;
using App.ParameterLinks;
using App.Sweep;
using B;
using C;
using ConfigFiles;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PenSync
{
    class DeltaImageTest : IMapView
    {
        private int _top;
        private DeltaSettings _settings;

        /// <summary>
        /// top is clamped to 0 to 3: a value of 5 becomes 3 and a value of -1 becomes 0.
        /// </summary>
        public DeltaImageTest(int top, DeltaSettings settings)
            : base("Delta image check")
        {
            if (top < 0)
            {
                top = 0;
            }

            if (top > 3)
            {
                top = 3;
            }

            _top = top;
            _settings = settings;
        }

        /// <summary>
        /// The image mode is 0x10 + top, so 0x10 to 0x13. The reply has a 4-byte header followed by
        /// the raw bytes of a DeltaResult, which StructMarshaller reads from offset 4. The result
        /// passes only when the read succeeds whole; it is built before the final A(100, 5) call.
        /// </summary>
        public override TestOutcome A(DeviceLink link, IControlHost host)
        {
            ScanDevice cs = link as ScanDevice;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Restart();
            cs.a(cs.aO().f(), 100, 5);
            cs.A((ImageMode)(0x10 + _top));
            cs.aN().A(_settings);
            byte[] response = cs.aN().A(out var received, 4 + Marshal.SizeOf(typeof(DeltaResult)));
            bool passed = received && response != null && response.Length >= 4 + Marshal.SizeOf(typeof(DeltaResult));
            DeltaResult deltaResult = default(DeltaResult);
            if (passed)
            {
                StructMarshaller.A<DeltaResult>(response, 4, out deltaResult);
            }
            stopwatch.Stop();
            DeltaImageResult result = new DeltaImageResult(cs, this, passed, deltaResult);
            ((DeviceLink)cs).A(100, 5);
            return result;
        }

        public class DeltaImageResult : TestOutcome
        {
            private DeltaResult _result;

            public DeltaImageResult(ScanDevice device, DeltaImageTest test, bool passed, DeltaResult result)
                : base(test.A(), device, passed, TestKinds.General, false, "")
            {
                _result = result;
            }

            /// <summary>
            /// With inp 2 it returns the structure's own ToString. Any other value gives the single
            /// summary line built from labelled fields.
            /// </summary>
            public override string A(int inp)
            {
                if (inp == 2)
                {
                    return _result.ToString();
                }

                return string.Concat(string.Concat("" + $" Delta(L/In/R): ({_result.awd}, {_result.b}), ({_result.awf}, {_result.c}), ({_result.awe}, {_result.C})", $"; Proc Max(L/In/R): ({_result.D}, {_result.E}, {_result.d})"), $"; MinCnt(L/In/R): ({_result.awl}, {_result.awn}, {_result.awm})");
            }

            public override string C()
            {
                return A(2);
            }

            /// <summary>
            /// Exposes the stored structure for callers that need its fields directly.
            /// </summary>
            public DeltaResult GetDeltaResult()
            {
                return _result;
            }
        }
    }
}
