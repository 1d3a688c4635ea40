/*
 * A NumericUpDown whose text is shown and typed in hexadecimal, formatted through HexFormat.
 */
using System;
using System.Windows.Forms;

namespace Common {
	public class HexNumericUpDown : NumericUpDown {
		private System.ComponentModel.IContainer components;

		public string HexFormat {
			get {
				return this.hexFormat;
			}
			set {
				this.hexFormat = value;
			}
		}

		private string hexFormat = "0x{0:X4}";

		public HexNumericUpDown() {
			this.InitializeComponent();
			this.Hexadecimal = true;
		}

		protected override void ValidateEditText() {
			try {
				string text = this.Text;
				if (!string.IsNullOrEmpty(text)) {
					if (text.StartsWith("0x")) {
						text = text.Substring(2);
					}
					// Text is read as base 16 and clamped to the range: with Maximum 255, typing
					// 0x1FF gives 511 and 255 is stored. Text that fails to parse is ignored and
					// the old value stays.
					decimal value = Convert.ToDecimal(Convert.ToInt32(text, 16));
					value = Math.Max(value, this.Minimum);
					value = Math.Min(value, this.Maximum);
					this.Value = value;
				}
			} catch {
				// do nothing
			}
			// Clearing UserEdit and redrawing replaces whatever was typed with the formatted
			// value.
			this.UserEdit = false;
			this.UpdateEditText();
		}

		protected override void UpdateEditText() {
			int value = Convert.ToInt32(this.Value);
			// With the default format 0x{0:X4}, a value of 255 shows as 0x00FF.
			this.Text = string.Format(this.HexFormat, value);
		}


		/// <summary> 清除任何使用中的資源。</summary>
		/// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 元件設計工具產生的程式碼

		/// <summary> 
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		#endregion
	}
}
