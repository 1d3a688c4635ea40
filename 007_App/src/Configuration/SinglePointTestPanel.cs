/*
 * Exposes the single-point test thresholds as int properties backed by Indicator input boxes: ten
 * Min/Max pairs for Inner, Top, Bottom, Left and Right in an H row and a V row, plus sample and
 * edge counts, a no-corner checkbox and an enable flag on the captioned box. The controls
 * themselves hold all state, since getters read the boxes and setters push values through
 * ShowValue. On load, tooltips are attached by control name. Every text change in a Min or Max box
 * re-reads that pair and marks both with an error unless Min is strictly below Max, which relies
 * on both names sharing a prefix and ending in Min or Max.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Configuration {
    using Control = System.Windows.Forms.Control;
    /// <summary>
    /// 단일 포인트 테스트의 영역별 Min/Max 임계값을 설정하는 컨트롤
    /// </summary>
    public partial class SinglePointTestPanel : UserControl {

        #region Property

        /// <summary>
        /// Each getter narrows the Indicator's value with an int cast, and each setter goes through
        /// ShowValue, the same call the designer uses for the -20 and 20 defaults.
        /// </summary>
        public int InnerHMax {
            get { return (int)ntbDataDiffTstInnerHMax.GetValue(); }
            set { ntbDataDiffTstInnerHMax.ShowValue(value); }
        }

        public int InnerHMin {
            get { return (int)ntbDataDiffTstInnerHMin.GetValue(); }
            set { ntbDataDiffTstInnerHMin.ShowValue(value); }
        }

        public int TopHMax {
            get { return (int)ntbDataDiffTstTopHMax.GetValue(); }
            set { ntbDataDiffTstTopHMax.ShowValue(value); }
        }

        public int TopHMin {
            get { return (int)ntbDataDiffTstTopHMin.GetValue(); }
            set { ntbDataDiffTstTopHMin.ShowValue(value); }
        }

        public int BottomHMax {
            get { return (int)ntbDataDiffTstBottomHMax.GetValue(); }
            set { ntbDataDiffTstBottomHMax.ShowValue(value); }
        }

        public int BottomHMin {
            get { return (int)ntbDataDiffTstBottomHMin.GetValue(); }
            set { ntbDataDiffTstBottomHMin.ShowValue(value); }
        }

        public int LeftHMax {
            get { return (int)ntbDataDiffTstLeftHMax.GetValue(); }
            set { ntbDataDiffTstLeftHMax.ShowValue(value); }
        }

        public int LeftHMin {
            get { return (int)ntbDataDiffTstLeftHMin.GetValue(); }
            set { ntbDataDiffTstLeftHMin.ShowValue(value); }
        }

        public int RightHMax {
            get { return (int)ntbDataDiffTstRightHMax.GetValue(); }
            set { ntbDataDiffTstRightHMax.ShowValue(value); }
        }

        public int RightHMin {
            get { return (int)ntbDataDiffTstRightHMin.GetValue(); }
            set { ntbDataDiffTstRightHMin.ShowValue(value); }
        }

        public int InnerVMax {
            get { return (int)ntbDataDiffTstInnerVMax.GetValue(); }
            set { ntbDataDiffTstInnerVMax.ShowValue(value); }
        }

        public int InnerVMin {
            get { return (int)ntbDataDiffTstInnerVMin.GetValue(); }
            set { ntbDataDiffTstInnerVMin.ShowValue(value); }
        }

        public int TopVMax {
            get { return (int)ntbDataDiffTstTopVMax.GetValue(); }
            set { ntbDataDiffTstTopVMax.ShowValue(value); }
        }

        public int TopVMin {
            get { return (int)ntbDataDiffTstTopVMin.GetValue(); }
            set { ntbDataDiffTstTopVMin.ShowValue(value); }
        }

        public int BottomVMax {
            get { return (int)ntbDataDiffTstBottomVMax.GetValue(); }
            set { ntbDataDiffTstBottomVMax.ShowValue(value); }
        }

        public int BottomVMin {
            get { return (int)ntbDataDiffTstBottomVMin.GetValue(); }
            set { ntbDataDiffTstBottomVMin.ShowValue(value); }
        }

        public int LeftVMax {
            get { return (int)ntbDataDiffTstLeftVMax.GetValue(); }
            set { ntbDataDiffTstLeftVMax.ShowValue(value); }
        }

        public int LeftVMin {
            get { return (int)ntbDataDiffTstLeftVMin.GetValue(); }
            set { ntbDataDiffTstLeftVMin.ShowValue(value); }
        }

        public int RightVMax {
            get { return (int)ntbDataDiffTstRightVMax.GetValue(); }
            set { ntbDataDiffTstRightVMax.ShowValue(value); }
        }

        public int RightVMin {
            get { return (int)ntbDataDiffTstRightVMin.GetValue(); }
            set { ntbDataDiffTstRightVMin.ShowValue(value); }
        }

        /// <summary>
        /// The sample and edge boxes have range checking on with Minimum 1, Maximum 64 and default
        /// 4, and no TextChanged handler, so the Min/Max check does not apply to them.
        /// </summary>
        public int SampleNum {
            get { return (int)ntbSampleNum.GetValue(); }
            set { ntbSampleNum.ShowValue(value); }
        }

        public int EdgeNum {
            get { return (int)ntbDataDiffTstEdgeNum.GetValue(); }
            set { ntbDataDiffTstEdgeNum.ShowValue(value); }
        }

        public Boolean NoCornerChecked {
            get { return cbNoCornerChk.Checked; }
            set { cbNoCornerChk.Checked = value; }
        }

        public SinglePointTestPanel() {
            InitializeComponent();
        }

        /// <summary>
        /// Min/Max 입력란 툴팁 설정
        /// </summary>
        private void SinglePointTestPanel_Load(object sender, EventArgs e) {
            // Passing this.components adds the tooltip to the container that Dispose releases.
            var toolTip = new ToolTip(this.components);
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            // Only the 15-column grid is scanned, so the sample and edge boxes get no tooltip.
            // SetToolTip replaces earlier text, so a name that passed more than one test would
            // keep the last one.
            foreach (var ctl in tlpSinglePointTst.Controls) {
                if (((Control)ctl).Name.StartsWith("lbData")) {
                    toolTip.SetToolTip((Control)ctl, "(Min, Max)");
                }

                if (((Control)ctl).Name.EndsWith("Min")) {
                    toolTip.SetToolTip((Control)ctl, "Min threshold");
                }

                if (((Control)ctl).Name.EndsWith("Max")) {
                    toolTip.SetToolTip((Control)ctl, "Max threshold");
                }
            }
        }

        /// <summary>
        /// Min/Max 값 검증 핸들러
        /// </summary>
        private void DataDiff_TextChanged(object sender, EventArgs e) {
            // The sender must be a TextBox for this cast. Stripping the suffix gives the pair
            // prefix, e.g. "ntbDataDiffTstTopVMax" becomes "ntbDataDiffTstTopV", which matches
            // only that pair and not the "lbDataDiffTstTopV" label. Replace removes every
            // occurrence, so "Min" or "Max" must not appear elsewhere in a name.
            var prefix = ((TextBox)sender).Name;

            if (prefix.EndsWith("Max")) {
                prefix = prefix.Replace("Max", "");
            }
            else {
                prefix = prefix.Replace("Min", "");
            }

            // Starting with min above max means the pair is flagged unless both values are
            // actually read.
            long min = 1;
            long max = -1;

            // Convert.ToInt64 parses Text as a decimal integer and throws on text such as an empty
            // box.
            try {
                foreach (var ctl in tlpSinglePointTst.Controls) {
                    if (((Control)ctl).Name.StartsWith(prefix)) {
                        if (((Control)ctl).Name.EndsWith("Min")) {
                            min = Convert.ToInt64(((Control)ctl).Text);
                        }

                        if (((Control)ctl).Name.EndsWith("Max")) {
                            max = Convert.ToInt64(((Control)ctl).Text);
                        }
                    }
                }
            }
            catch {
                // A parse failure restores the 1/-1 pair so both boxes get the error.
                min = 1;
                max = -1;
            }
            foreach (var ctl in tlpSinglePointTst.Controls) {
                // The comparison is strict: Min 20 with Max 20 is flagged, while the -20/20
                // defaults pass and have any earlier error and pink background cleared.
                if (min < max) {
                    if (((Control)ctl).Name.StartsWith(prefix)) {
                        edtErrMsg.SetError((Control)ctl, "");
                        ((Control)ctl).ResetBackColor();
                    }
                }
                else {
                    if (((Control)ctl).Name.StartsWith(prefix)) {
                        // Only the two boxes sharing the prefix get the message and the pink
                        // background, and they keep them until an edit makes Min less than Max.
                        edtErrMsg.SetError((Control)ctl, "Please check Min and Max value !");
                        ((Control)ctl).BackColor = Color.Pink;
                    }
                }
            }
        }

        /// <summary>
        /// Maps to the checked state of the captioned box, which the designer initialises to false.
        /// </summary>
        public Boolean SinglePointEnabled {
            get {
                return uctisSinglePointTst.GetChecked();
            }
            set {
                uctisSinglePointTst.SetChecked(value);
            }
        }

        /// <summary>
        /// Returns the captioned box itself so callers can reach its members beyond the checked
        /// state.
        /// </summary>
        public CaptionedTextBox SinglePointTest {
            get {
                return uctisSinglePointTst;
            }
            private set {
            }
        }
        #endregion
    }
}
