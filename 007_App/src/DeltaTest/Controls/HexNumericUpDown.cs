/*
 * A NumericUpDown for hex values. Typed text is read as base 16, with or without a leading "0x",
 * clamped to Minimum..Maximum and stored in Value. The box is then always redrawn from Value
 * through FormatString, so the default "0x{0:X4}" shows 255 as 0x00FF.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DeltaTest.Controls
{
	public class HexNumericUpDown : NumericUpDown
	{
		public string FormatString
		{
			get
			{
				return this.formatString;
			}
			set
			{
				this.formatString = value;
			}
		}

		public HexNumericUpDown()
		{
			this.InitializeComponent();
			base.Hexadecimal = true;
		}

		protected override void ValidateEditText()
		{
			try
			{
				string text = this.Text;
				if (!string.IsNullOrEmpty(text))
				{
					if (text.StartsWith("0x"))
					{
						text = text.Substring(2);
					}
					// Text that does not parse throws and is ignored, and the redraw below puts
					// back the last good Value. For example, "0x1F" becomes 31 and then shows as
					// 0x001F.
					decimal value = Convert.ToDecimal(Convert.ToInt32(text, 16));
					value = Math.Max(value, base.Minimum);
					value = Math.Min(value, base.Maximum);
					base.Value = value;
				}
			}
			catch
			{
			}
			this.UserEdit = false;
			this.UpdateEditText();
		}

		protected override void UpdateEditText()
		{
			int num = Convert.ToInt32(base.Value);
			this.Text = string.Format(this.FormatString, num);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			base.AutoScaleMode = AutoScaleMode.Font;
		}

		private IContainer components;

		private string formatString = "0x{0:X4}";
	}
}
