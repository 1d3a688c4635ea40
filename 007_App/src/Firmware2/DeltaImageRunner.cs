/*
 * Runs the device's delta image test and judges the values it sends back against the limits in a
 * DeltaImageCheck. Execute picks an imaging option from the method number, sends part of the
 * limits to the device, reads one ImageTestResult from the FIFO and compares its fields with all
 * the limits. The fields are delta maxima and minima, processed maxima and counts, each for the
 * regions the report labels L, In and R. DeltaImageResult keeps that record with the settings and
 * formats it as a one-line report.
 */
namespace Firmware2
{
    using App.Merging;
    using App.ParameterLinks;
    using App.Sweep;
    using C;
    using ConfigFiles;
    using Diagnostics;
    using Inspection.Tests;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Delta image check
    /// </summary>
    internal class DeltaImageRunner : IMapView
    {
        /// <summary>
        /// attr _method
        /// </summary>
        private int _method;

        /// <summary>
        /// attr Param
        /// </summary>
        private DeltaImageCheck Param;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeltaImageRunner" /> class
        /// </summary>
        /// <param name="method">method</param>
        /// <param name="param">param</param>
        public DeltaImageRunner(int method, DeltaImageCheck param)
            : base("Delta image check")
        {
            // The method is clamped to 0..3, so the imaging option set in Execute is always one of
            // 0x10 to 0x13; a method of 7 becomes 3 and gives 0x13.
            if (method < 0)
            {
                method = 0;
            }

            if (method > 3)
            {
                method = 3;
            }

            this._method = method;
            this.Param = param;
        }

        /// <summary>
        /// Run test item
        /// </summary>
        /// <param name="link">The device link<see cref="DeviceLink"/></param>
        /// <param name="host">The control host<see cref="IControlHost"/></param>
        /// <returns>run result</returns>
        public override IMapView.TestOutcome Execute(DeviceLink link, IControlHost host)
        {
            PenDevice device = link as PenDevice;
            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
            timer.Restart();
            // The progress bar is set up with the frame averaging count and closed at the end
            // through the two-argument overload.
            device.setAlgoProgressBar(device.ScPara().FrameAvgNo(), 100, 5);

            device.SetImagingOption((DiagnosticLevel)(byte)(0x10 + this._method));

            // The device receives the thresholds, slopes, ranges and the fourth and fifth steps.
            // The first, second, third and sixth steps and the three margins are applied only on
            // the host, below.
            DiagnosticShort para = new DiagnosticShort();
            para.Method = Param.GetStrategy();
            para.Dim = 64;
            para.ThH = Param.GetUpperThreshold();
            para.ThV = Param.GetLowerThreshold();
            para.NbH = Param.GetUpperSlope();
            para.NbV = Param.GetLowerSlope();
            para.SnrH = Param.GetUpperRange();
            para.SnrV = Param.GetLowerRange();
            para.ThP = Param.GetFourthStep();
            para.NbP = Param.GetFifthStep();

            device.Command().SetImageTestParameters(para);

            bool buffok;
            ImageTestResult result;
            // The FIFO reply is a 4-byte header followed by the structure, so the read length is
            // the marshalled size plus 4 and FromBytes starts at offset 4.
            int fifoSize = 4 + Marshal.SizeOf(typeof(ImageTestResult));
            var fifo = device.Command().ReadFifo(out buffok, fifoSize);
            bool readOk = buffok && fifo != null && fifo.Length >= fifoSize;
            result = default(ImageTestResult);
            if (readOk)
            {
                StructMarshaller.FromBytes<ImageTestResult>(fifo, 4, out result);
            }

            // From here buffok holds the verdict, which starts as the read status and is cleared
            // by any failed check.
            buffok = readOk;
            // Each region's deltas must stay within its own pair of limits: L uses the thresholds,
            // In the slopes and R the ranges. A value equal to a limit passes.
            if (result.DeltaMaxL > Param.GetUpperThreshold() || result.DeltaMinL < Param.GetLowerThreshold())
            {
                buffok = false;
            }

            if (result.DeltaMaxIn > Param.GetUpperSlope() || result.DeltaMinIn < Param.GetLowerSlope())
            {
                buffok = false;
            }

            if (result.DeltaMaxR > Param.GetUpperRange() || result.DeltaMinR < Param.GetLowerRange())
            {
                buffok = false;
            }

            // The processed maxima have hard caps: L by the first step, In by the second and R by
            // the third.
            if (result.ProcMaxL > Param.GetFirstStep() || result.ProcMaxR > Param.GetThirdStep() || result.ProcMaxIn > Param.GetSecondStep())
            {
                buffok = false;
            }

            // These checks fail a region only when its processed maximum exceeds a further step
            // and its count also exceeds the matching margin. L pairs the fourth step with the
            // first margin, R the sixth with the third, and In the fifth with the second.
            if (result.ProcMaxL > Param.GetFourthStep() && result.MinCountL > Param.GetFirstMargin())
            {
                buffok = false;
            }

            // In C# && binds tighter than ||, so this reads as the R pair or the In pair.
            if (result.ProcMaxR > Param.GetSixthStep() && result.MinCountR > Param.GetThirdMargin() ||
                result.ProcMaxIn > Param.GetFifthStep() && result.MinCountIn > Param.GetSecondMargin())
            {
                buffok = false;
            }
            timer.Stop();

            DeltaImageResult ret = new DeltaImageResult(device, this, buffok, result);
            ((DeviceLink)device).setAlgoProgressBar(100, 5);
            return ret;
        }

        /// <summary>
        /// Result of the delta image check
        /// </summary>
        public class DeltaImageResult : IMapView.TestOutcome
        {
            /// <summary>
            /// attr data
            /// </summary>
            private ImageTestResult data;

            /// <summary>
            /// attr settings
            /// </summary>
            public DeltaImageCheck settings;

            /// <summary>
            /// Initializes a new instance of the <see cref="DeltaImageResult" /> class
            /// </summary>
            /// <param name="device">The device<see cref="PenDevice"/></param>
            /// <param name="item">The item<see cref="DeltaImageRunner"/></param>
            /// <param name="result">The result<see cref="bool"/></param>
            /// <param name="data">The data read from the device<see cref="ImageTestResult"/></param>
            public DeltaImageResult(PenDevice device, DeltaImageRunner item, bool result, ImageTestResult data)
                : base(item.GetName(), device, result, TestKinds.General, false, "")
            {
                this.data = data;
                this.settings = item.Param;
            }

            /// <summary>
            /// Builds the report text
            /// </summary>
            /// <param name="mode">The mode<see cref="int"/></param>
            /// <returns>The <see cref="string"/></returns>
            public override string BuildReport(int mode)
            {
                // Mode 2, which Summary uses, returns the record's own ToString. Every other mode
                // gives the formatted line, with each delta pair written as (max, min).
                if (mode == 2)
                {
                    return this.data.ToString();
                }

                string text = string.Format(" Delta(L/In/R): ({0}, {1}), ({2}, {3}), ({4}, {5})", this.data.DeltaMaxL, this.data.DeltaMinL, this.data.DeltaMaxIn, this.data.DeltaMinIn, this.data.DeltaMaxR, this.data.DeltaMinR);
                text += string.Format("; Proc Max(L/In/R): ({0}, {1}, {2})", this.data.ProcMaxL, this.data.ProcMaxIn, this.data.ProcMaxR);
                text += string.Format("; MinCnt(L/In/R): ({0}, {1}, {2})", this.data.MinCountL, this.data.MinCountIn, this.data.MinCountR);
                return text;
            }

            /// <summary>
            /// Builds the summary text
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            public override string Summary()
            {
                return this.BuildReport(2);
            }

            /// <summary>
            /// Returns the data read from the device
            /// </summary>
            /// <returns>The <see cref="ImageTestResult"/></returns>
            public ImageTestResult GetData()
            {
                return this.data;
            }
        }
    }
}
