/*
 * Defines three process steps, each of which runs once against a device link and returns a report
 * entry. MpInitTest sends the protocol's MP initialization command, MpConfigTest pushes one
 * MeasureFlag configuration, and AfeTconDumpTest reads the VCD status and TCON parameters into a
 * text report. Each step wraps its outcome in a nested result class built from the step's name and
 * the link.
 */
using System;
using System.Text;
using App.Merging;
using App.ParameterLinks;
using App.Sweep;

namespace Checks
{
    /// <summary> customized process class. </summary>
    internal class MpInitTest : ProcessStep
    {
        public MpInitTest() : base("MP initialization")
        {
        }

        /// <summary>
        /// Requires a PanelLink and throws ArgumentException for any other link type. When
        /// RunCommand returns false, the step returns null instead of a result object.
        /// </summary>
        public override C.ReportEntry.StepResult Execute(DeviceLink link)
        {
            if (!(link is PanelLink panel))
            {
                throw new ArgumentException();
            }

            if (!panel.RunCommand(
                panel.Protocol().MpInitCommand(),
                1000,
                5))
            {
                return null;
            }

            return new MpInitResult(panel, this);
        }

        public class MpInitResult : C.ReportEntry.StepResult
        {
            public MpInitResult(DeviceLink link, MpInitTest parent) : base(
                    parent.Name(),
                    link)
            {
            }
        }
    }

    /// <summary> customized process class. </summary>
    internal class MpConfigTest : ProcessStep
    {
        /// <summary>
        /// Fixed at construction and also placed into the step name through ToString, so the name
        /// shows which configuration the step applies.
        /// </summary>
        private MeasureFlag configuration;

        public MpConfigTest(MeasureFlag configuration) : base("MP configuration: " + configuration.ToString())
        {
            this.configuration = configuration;
        }

        public override C.ReportEntry.StepResult Execute(DeviceLink link)
        {
            PanelLink panel = link as PanelLink;
            panel.MpCommands().SetMpConfiguration(this.configuration);
            // Pauses 100 ms after sending the configuration before returning. The result does not
            // check whether the setting took effect.
            System.Threading.Thread.Sleep(100);
            return new MpConfigResult(panel, this);
        }

        public class MpConfigResult : C.ReportEntry.StepResult
        {
            public MpConfigResult(DeviceLink link, MpConfigTest parent) : base(
                    parent.Name(),
                    link)
            {
            }
        }
    }


    /// <summary>
    /// customized process class.
    /// </summary>
    internal class AfeTconDumpTest : ProcessStep
    {
        public AfeTconDumpTest() : base("AFE/TCON parameter dump")
        {
        }

        public override C.ReportEntry.StepResult Execute(DeviceLink link)
        {
            PanelLink panel = link as PanelLink;

            StringBuilder msg = new StringBuilder();

            bool vcdEnabled;
            byte vcdValue;

            panel.MpCommands().ReadVcdStatus(out vcdEnabled, out vcdValue);

            msg.AppendLine("MP VCD : " + (vcdEnabled ? "enabled, " : "disabled, ") + vcdValue.ToString());

            // When the array is null the parameter lines are skipped and only the VCD line
            // remains. Otherwise each value prints as eight uppercase hex digits, so 255 becomes
            // 000000FF.
            uint[] rwData = panel.MpCommands().ReadTconParameters(0, 50);

            if (rwData != null)
            {
                for (int i = 0; i < rwData.Length; i++)
                {
                    msg.AppendLine("TCON parameter " + i.ToString() + " = " + rwData[i].ToString("X8"));
                }
            }

            return new AfeTconDumpResult(panel, this, msg.ToString());
        }

        public class AfeTconDumpResult : C.ReportEntry.StepResult
        {
            /// <summary>
            /// Holds the finished dump text; it is set once in the constructor through the private
            /// setter and read through GetReportText.
            /// </summary>
            private string reportText;

            [System.Runtime.CompilerServices.SpecialName]
            public string GetReportText()
            {
                return reportText;
            }
            [System.Runtime.CompilerServices.SpecialName]
            private void SetReportText(string n)
            {
                this.reportText = n;
            }

            public AfeTconDumpResult(
                DeviceLink link,
                AfeTconDumpTest parent,
                string s) : base(
                    parent.Name(),
                    link)
            {
                this.SetReportText(s);
            }
        }
    }
}
