/*
 * Runs the device's short test and turns the values it returns into per-channel states for two
 * channel groups, which the report calls Cd and Cs. ShortTestCheck.Execute reads the channel
 * bounds from the device's RecordLayout, starts the test with the strategy and both thresholds,
 * reads the raw values from the FIFO and marks each channel in range as passed or failed.
 * ShortTestResult keeps the layout, the settings, both state arrays and both value arrays, and
 * BuildReport prints them as text sections. The result holds the same layout that Execute read, so
 * the report walks the same index ranges.
 */
namespace Firmware2
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using ConfigFiles;
    using Inspection.Tests;
    using System;
    using System.Text;

    /// <summary>
    /// Short test
    /// </summary>
    internal class ShortTestCheck : IMapView
    {
        /// <summary>
        /// Override parameter
        /// </summary>
        private MeanshortTestParam Param;

        /// <summary>
        /// Channel layout of the project
        /// </summary>
        private RecordLayout project;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortTestCheck" /> class
        /// </summary>
        /// <param name="param">The param<see cref="MeanshortTestParam" /></param>
        public ShortTestCheck(MeanshortTestParam param)
            : base("Short test")
        {
            // Kept so the result can show the same settings the test used.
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
            // The Top arrays are sized by FirstIndex and the Btm arrays by FirstCount. The tested
            // ranges are Marker..Offset for the top group and SecondIndex..SecondCount for the
            // bottom group, both inclusive.
            PenDevice _Window = link as PenDevice;
            this.project = _Window.GetProject();
            int Right = project.SecondIndex;
            int Left = project.SecondCount;
            int TopOut = project.Marker;
            int TopIn = project.Offset;
            int BtmOut = project.FirstIndex;
            int BtmIn = project.FirstCount;
            ushort[] TopDescard = new ushort[BtmOut];
            ushort[] BtmDescard = new ushort[BtmIn];
            ushort[] DataBuf = new ushort[BtmOut + BtmIn];
            Sensor[] TopResult = new Sensor[BtmOut];
            Sensor[] BtmResult = new Sensor[BtmIn];
            // Every channel starts untested, so any channel outside the tested ranges is reported
            // as "Not Test Channel".
            for (int i = 0; i < BtmOut; i++)
            {
                TopResult[i].IsTested = false;
            }

            for (int i = 0; i < BtmIn; i++)
            {
                BtmResult[i].IsTested = false;
            }

            // Check If FPGA support For test
            if (_Window.Command().StartShortTest(this.Param.GetStrategy(), this.Param.GetUpperThreshold(), this.Param.GetLowerThreshold()))
            {
                //从FIFO中得到数据
                bool result;
                // The reply carries a 4-byte header and then one ushort per channel, top channels
                // first. With 40 top and 30 bottom channels it is 4 + 70 * 2 = 144 bytes.
                byte[] buf = _Window.Command().ReadFifo(out result, 4 + (BtmOut + BtmIn) * 2);
                // Buffer.BlockCopy counts in bytes, which is why the lengths are doubled. The
                // header is skipped at byte 4; in the example above the top values fill bytes
                // 0..79 of DataBuf and the bottom values start at byte 80.
                Buffer.BlockCopy(buf, 4, DataBuf, 0, DataBuf.Length * 2);
                Buffer.BlockCopy(DataBuf, 0, TopDescard, 0, TopDescard.Length * 2);

                //底部数据
                Buffer.BlockCopy(DataBuf, TopDescard.Length * 2, BtmDescard, 0, BtmDescard.Length * 2);

                // A top channel passes when its value is at least the upper threshold, and a
                // bottom channel when its value is at least the lower threshold. Both loop bounds
                // are inclusive.
                for (int i = TopOut; i <= TopIn; i++)
                {
                    TopResult[i].IsTested = true;
                    TopResult[i].IsPass = TopDescard[i] >= this.Param.GetUpperThreshold();
                }

                for (int i = Right; i <= Left; i++)
                {
                    BtmResult[i].IsTested = true;
                    BtmResult[i].IsPass = BtmDescard[i] >= this.Param.GetLowerThreshold();
                }

                // The overall pass flag is the FIFO read status; the per-channel outcomes travel
                // separately in the state arrays.
                return new ShortTestResult(_Window, project, this, result, TopResult, BtmResult, TopDescard, BtmDescard, "");
            }

            // The start command failed, so the device is asked whether this short test is
            // supported, only to choose the failure message. Both remaining paths fail and pass on
            // arrays in which every channel is still untested.
            if (!_Window.Command().IsShortTestSupported((byte)0xA5))
            {
                return new ShortTestResult(_Window, project, this, false, TopResult, BtmResult, TopDescard, BtmDescard, "Not Support Charge Time Short Test");
            }

            return new ShortTestResult(_Window, project, this, false, TopResult, BtmResult, TopDescard, BtmDescard, "Fail to do Short Test");
        }

        /// <summary>
        /// Result of the short test
        /// </summary>
        public class ShortTestResult : IMapView.TestOutcome
        {
            /// <summary>
            /// attr settings
            /// </summary>
            public MeanshortTestParam settings;

            /// <summary>
            /// attr channels
            /// </summary>
            public RecordLayout channels;

            /// <summary>
            /// attr cdResistances
            /// </summary>
            public ushort[] cdResistances;

            /// <summary>
            /// attr csResistances
            /// </summary>
            public ushort[] csResistances;

            /// <summary>
            /// attr cdStates
            /// </summary>
            public Sensor[] cdStates;

            /// <summary>
            /// attr csStates
            /// </summary>
            public Sensor[] csStates;

            /// <summary>
            /// Initializes a new instance of the <see cref="ShortTestResult" /> class
            /// </summary>
            /// <param name="window">The device<see cref="PenDevice"/></param>
            /// <param name="project">The channel layout<see cref="RecordLayout"/></param>
            /// <param name="item">The item<see cref="ShortTestCheck"/></param>
            /// <param name="result">The result<see cref="bool"/></param>
            /// <param name="cdStates">The Cd channel states</param>
            /// <param name="csStates">The Cs channel states</param>
            /// <param name="cdResistances">The Cd resistances</param>
            /// <param name="csResistances">The Cs resistances</param>
            /// <param name="message">The message<see cref="string"/></param>
            public ShortTestResult(PenDevice window, RecordLayout project, ShortTestCheck item, bool result, Sensor[] cdStates, Sensor[] csStates, ushort[] cdResistances, ushort[] csResistances, string message = "")
                : base(item.GetName(), window, result, TestKinds.General, false, "")
            {
                this.channels = project;
                this.settings = item.Param;
                this.cdStates = cdStates;
                this.csStates = csStates;
                this.cdResistances = cdResistances;
                this.csResistances = csResistances;
                this.SetMessage(message);
            }

            /// <summary>
            /// Builds the report text
            /// </summary>
            /// <param name="mode">The mode<see cref="int"/></param>
            /// <returns>The <see cref="string"/></returns>
            public override string BuildReport(int mode)
            {
                StringBuilder buf = new StringBuilder();
                // Report layout: the title, Pass or Fail, then one section each for Cd states, Cs
                // states, Cd values and Cs values.
                buf.AppendLine("# " + ((ReportEntry.TestResult)this).GetTitle());
                buf.AppendLine(this.IsPass() ? "Pass" : "Fail");
                buf.AppendLine("## Status");

                buf.AppendLine("## Cd Short");
                for (int i = this.channels.Marker; i <= this.channels.Offset; i++)
                {
                    buf.Append(StateText(this.cdStates[i]));
                }

                buf.AppendLine();
                buf.AppendLine("## Cs Short");
                PenDevice device = ((ReportEntry.TestResult)this).GetDevice();
                // The Cs states are walked over the same layout bounds that Execute used when
                // filling them.
                for (int i = this.channels.SecondIndex; i <= this.channels.SecondCount; i++)
                {
                    buf.Append(StateText(this.csStates[i]));
                }

                buf.AppendLine();
                buf.AppendLine("## Cd Resistance");
                // The inclusive range Marker..Offset is copied out; Marker 2 and Offset 5 give 5 +
                // 1 - 2 = 4 values, joined with commas.
                ushort[] cd = new ushort[this.channels.Offset + 1 - this.channels.Marker];
                Array.Copy(this.cdResistances, this.channels.Marker, cd, 0, cd.Length);
                buf.AppendLine(string.Join<ushort>(",", cd));

                buf.AppendLine("## Cs Resistance");
                // The same inclusive slice is taken for Cs, over SecondIndex..SecondCount.
                ushort[] cs = new ushort[this.channels.SecondCount + 1 - this.channels.SecondIndex];
                Array.Copy(this.csResistances, this.channels.SecondIndex, cs, 0, cs.Length);
                buf.AppendLine(string.Join<ushort>(",", cs));

                buf.AppendLine();
                return buf.ToString();
            }

            /// <summary>
            /// Builds the summary text
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            public override string Summary()
            {
                // Summary is the full report, because BuildReport ignores the mode.
                return this.BuildReport(2);
            }

            /// <summary>
            /// Text for the state of one channel
            /// </summary>
            /// <param name="state">The channel state</param>
            /// <returns>The <see cref="string"/></returns>
            private static string StateText(Sensor state)
            {
                // Each channel prints one comma-terminated token, so a line reads like "Pass,
                // Fail, Not Test Channel, ".
                if (state.IsTested && state.IsPass)
                {
                    return "Pass, ";
                }

                if (state.IsTested)
                {
                    return "Fail, ";
                }

                return "Not Test Channel, ";
            }
        }
    }
}
