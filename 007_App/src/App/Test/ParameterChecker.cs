/*
 * Builds a plain-text parameter check report for a device by reading its parameters through the
 * base class and turning certain zero or out-of-range values into warning and error lines.
 * GetReport writes a header, checks three top-level settings, then appends the hopping checks from
 * CheckHopping. The two share the warning and error flags by reference, so hopping findings also
 * decide whether the closing "Check OK" line appears. A parameter that Find returns as null is
 * skipped, not reported.
 */
using System;
using System.Linq;
using System.Text;
using App.Merging;
using System.Windows.Forms;
using App.ParameterLinks;

namespace App.Test
{
    class ParameterChecker : CheckReportBase
    {

        /// <summary>
        /// Hands both arguments to the base class and keeps no state of its own, so every lookup
        /// below goes through the base accessors.
        /// </summary>
        public ParameterChecker(DeviceContext n, DeviceLink s) : base(n, s)
        {
        }

        /// <summary>
        /// Returns the whole report as one string ending in a blank line; each finding is one line
        /// prefixed with Warning or Error and, where available, the parameter's path.
        /// </summary>
        public override string GetReport()
        {
            StringBuilder report = new StringBuilder();
            bool hasWarning = false;
            bool hasError = false;
            report.AppendLine("# " + base.GetDevice().GetName() + " Parameter Check");
            // The "s" format gives a sortable local timestamp such as 2024-01-31T14:05:00.
            report.AppendLine("# " + DateTime.Now.ToString("s"));
            report.AppendLine("# GUI " + Application.ProductVersion);
            report.AppendLine("# " + base.GetDevice().GetDescription());
            report.AppendLine();
            ParameterEntry boostHv = base.GetParameters().Find("Boost HV", "ENABLE_BOOSTHV", true);
            if (boostHv != null && boostHv.GetValue() == 0L)
            {
                report.AppendLine("Error(" + boostHv.GetPath() + "): HV Booster is not enabled.");
                hasError = true;
            }

            ParameterEntry watchdog = base.GetParameters().Find("Watchdog", "ENABLE_WATCHDOG", true);
            if (watchdog != null && watchdog.GetValue() == 0L)
            {
                report.AppendLine("Warning(" + watchdog.GetPath() + "): The watchdog counter is not enabled.");
                hasWarning = true;
            }

            ParameterEntry autoCal = base.GetParameters().Find("Auto Calibration", "AUTOCAL_TMCST_AUTO", true);
            // Any value of 128 or more triggers the warning, for example 127 passes and 128 warns.
            if (autoCal != null && autoCal.GetValue() >= 128L)
            {
                report.AppendLine("Warning(" + autoCal.GetPath() + "): Slow auto-K by large AUTOCAL_TMCST_AUTO (8913 only).");
                hasWarning = true;
            }

            // Passing the flags by ref lets hopping errors and warnings suppress "Check OK" below.
            report.Append(CheckHopping(ref hasWarning, ref hasError));
            // The line is written only when neither flag was set by any check, including those in
            // CheckHopping.
            if ((hasError || hasWarning) ? false : true)
            {
                report.AppendLine("Check OK");
            }

            report.AppendLine();
            return report.ToString();
        }

        /// <summary>
        /// Returns only the hopping finding lines, possibly empty, and sets the caller's flags as a
        /// side effect.
        /// </summary>
        private string CheckHopping(ref bool hasWarning, ref bool hasError)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // With the null-conditional, a missing Hopping.ENABLE compares null to 0 as false, so
            // the else branch still runs the group checks; only an explicit 0 skips them.
            if (base.GetParameters().Find("Hopping", "ENABLE", true)?.GetValue() == 0L)
            {
                stringBuilder.AppendLine("Warning: Hopping.ENABLE not set.");
                hasWarning = true;
            }
            else
            {
                ParameterEntry hoppingNum = base.GetParameters().Find("Hopping", "HOPPING_NUM", true);
                if (hoppingNum != null && hoppingNum.GetValue() == 0L)
                {
                    stringBuilder.AppendLine("Warning: Hopping.HOPPING_NUM is 0.");
                    hasWarning = true;
                }

                int groupCount;
                if (hoppingNum != null)
                {
                    // The count is cast to int and drives checks of Group0 up to Group(count-1); a
                    // count of 0 runs no iterations.
                    groupCount = (int)hoppingNum.GetValue();
                    for (int i = 0; i < groupCount; i++)
                    {
                        string groupName = "Group" + i.ToString();
                        ParameterEntry burstTime = base.GetParameters().Find(groupName, "BURST_TIME", true);
                        if (burstTime == null)
                        {
                            // Stops at the first group without BURST_TIME, so with HOPPING_NUM 3
                            // and Group1 lacking it, only Group0 is checked and Group2 is never
                            // reached.
                            break;
                        }

                        if (burstTime.GetValue() == 0L)
                        {
                            stringBuilder.AppendLine("Error (" + burstTime.GetPath() + "): Burst time shall not be 0.");
                            hasError = true;
                        }

                        ParameterEntry threshold = base.GetParameters().Find(groupName, "THRESHOLD", true);
                        if (threshold != null && threshold.GetValue() == 0L)
                        {
                            stringBuilder.AppendLine("Error (" + threshold.GetPath() + "): Threshold shall not be 0.");
                            hasError = true;
                        }

                        ParameterEntry da = base.GetParameters().Find(groupName, "DA1_DA2", true);
                        if (da != null && da.GetValue() == 0L)
                        {
                            stringBuilder.AppendLine("Error (" + da.GetPath() + "): DA values shall not be 0.");
                            hasError = true;
                        }

                        ParameterEntry iirB0 = base.GetParameters().Find(groupName, "IIR1_B0", true);
                        if (iirB0 != null && iirB0.GetValue() == 0L)
                        {
                            stringBuilder.AppendLine("Error(" + iirB0.GetPath() + "): B0 shall not be 0.");
                            hasError = true;
                        }
                    }
                }

                // GroupN is checked separately from the numbered loop and only when its BURST_TIME
                // exists; its other three checks each skip silently if their parameter is absent.
                ParameterEntry groupNBurstTime = base.GetParameters().Find("GroupN", "BURST_TIME", true);
                if (groupNBurstTime != null)
                {
                    if (groupNBurstTime.GetValue() == 0L)
                    {
                        stringBuilder.AppendLine("Error(" +groupNBurstTime.GetPath() + "): Burst time shall not be 0.");
                        hasError = true;
                    }

                    ParameterEntry groupNThreshold = base.GetParameters().Find("GroupN", "THRESHOLD", true);
                    if (groupNThreshold != null && groupNThreshold.GetValue() == 0L)
                    {
                        stringBuilder.AppendLine("Error(" +groupNThreshold.GetPath() + "): Thershold shall not be 0.");
                        hasError = true;
                    }

                    if (base.GetParameters().Find("GroupN", "DA1_DA2", true)?.GetValue() == 0L)
                    {
                        // This message and the B0 one below use fixed path text rather than
                        // GetPath.
                        stringBuilder.AppendLine("Error(Hopping.GroupN.DA1_DA2): DA values shall not be 0.");
                        hasError = true;
                    }

                    if (base.GetParameters().Find("GroupN", "IIR1_B0", true)?.GetValue() == 0L)
                    {
                        stringBuilder.AppendLine("Error(Hopping.GroupN.IIR1_B0): B0 shall not be 0.");
                        hasError = true;
                    }
                }
            }

            return stringBuilder.ToString();
        }
    }
}
