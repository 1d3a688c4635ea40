using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>
    /// Numeric text box: the text is read in the input style (decimal, hex, or "0x" hex else
    /// decimal) and shown in that style with the format; with the range check on, text that does
    /// not parse or falls outside Minimum..Maximum turns the box pink and keeps the last value
    /// (a box given no range, Maximum 0 and Minimum 0 as the limit boxes' designers set, takes any number).
    /// The designers call it under two sets of names (SetInputStyle/SetValue/GetValue/Maximum... and
    /// setDisplayFormat/setNumeric/getNumeric/C_MAX_VALUE...).
    /// </summary>
    public class Indicator : TextBox
    {
        public enum NumberStyle { Decimal, Hexadecimal, Auto }
        public enum NumberFormat { Decimal = NumberStyle.Decimal, Hex = NumberStyle.Hexadecimal }

        private NumberStyle inputStyle = NumberStyle.Decimal;
        private NumberStyle displayStyle = NumberStyle.Decimal;
        private string format = "";
        private bool rangeCheck;
        private bool autoFormat;
        private long value;

        public long Maximum { get; set; } = long.MaxValue;
        public long Minimum { get; set; } = long.MinValue;
        public long C_MAX_VALUE { get => Maximum; set => Maximum = value; }
        public long C_MIN_VALUE { get => Minimum; set => Minimum = value; }

        public void SetInputStyle(NumberStyle style) { inputStyle = style; }
        public void SetDisplayStyle(NumberStyle style) { displayStyle = style; }
        public void setDisplayFormat(NumberFormat style) { inputStyle = (NumberStyle)style; }
        public void setDefaultFormat(NumberFormat style) { displayStyle = (NumberStyle)style; }
        public void SetFormat(string f) { format = f; }
        public void setFormatString(string f) { format = f; }
        public void setLimitEnabled(bool on) { rangeCheck = on; }
        public void setAutoFormatEnabled(bool on) { autoFormat = on; }
        public void SetRangeCheck(bool on) { rangeCheck = on; }
        public void SetAutoFormat(bool on) { autoFormat = on; }

        public long GetValue() { return value; }
        public long getNumeric() { return value; }
        public void SetValue(long v) { ShowValue(v); }
        public void setNumeric(long v) { ShowValue(v); }

        /// <summary>Sets the value and shows it in the input style.</summary>
        public void ShowValue(long v)
        {
            value = v;
            Text = inputStyle == NumberStyle.Decimal ? v.ToString()
                : (inputStyle == NumberStyle.Auto ? "0x" : "") + v.ToString(format.StartsWith("X") ? format : "X");
        }

        /// <summary>Text from an INI file: parsed as typed; the box turns pink when it is not a number.</summary>
        public void SetValue(string text) { Text = text; }

        public bool TryParse(string text, out long v)
        {
            text = text.Trim();
            NumberStyle style = inputStyle;
            if (style == NumberStyle.Auto)
            {
                bool hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
                if (hex) text = text.Substring(2);
                style = hex ? NumberStyle.Hexadecimal : NumberStyle.Decimal;
            }
            return long.TryParse(text, style == NumberStyle.Hexadecimal ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            long v;
            bool ok = TryParse(Text, out v) && (!rangeCheck || Maximum <= Minimum || (v >= Minimum && v <= Maximum));
            if (ok) value = v;
            BackColor = ok ? SystemColors.Window : Color.Pink;
            base.OnTextChanged(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (autoFormat && BackColor != Color.Pink) ShowValue(value);
            base.OnLeave(e);
        }
    }
}
