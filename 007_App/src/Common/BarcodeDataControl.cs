/*
 * Wraps a fixed-length checkbox and a character-count value box, exposing each as a
 * designer-browsable property that reads and writes the child control directly, with no state of
 * its own.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Device;


namespace Common {
	public partial class BarcodeDataControl : UserControl {
		public BarcodeDataControl() {
			InitializeComponent();
		}

		#region properties

		[Browsable(true)]
		public bool FixedCharLength {
			get {
				return cbCharLength.Checked;
			}
			set {
				cbCharLength.Checked = value;
			}
		}

		[Browsable(true)]
		public int CharCount {
			get {
				return (int)ntbInputChars.B();
			}
			set {
				ntbInputChars.B((long)value);
			}
		}
		#endregion
	}
}
