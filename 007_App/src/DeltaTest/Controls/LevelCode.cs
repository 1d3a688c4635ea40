/*
 * Pairs a code with its weight, the element type of AcquisitionConfig's hopping code table.
 */
using System;

namespace DeltaTest.Controls {
	/// <summary>
	/// Class that describes a code with its weight.
	/// </summary>
	internal class LevelCode {
		/// <summary>
		/// Code value.
		/// </summary>
		public byte Code;
		/// <summary>
		/// Weight corresponding to the code.
		/// </summary>
		public double Weight;

		public LevelCode(byte code, double weight) {
			this.Code = code;
			Weight = weight;
		}
		/// <summary>
		/// Returns a representation of the code and weight values.
		/// </summary>
		/// <remarks>
		/// The value is formated with the code in binary surrounded in square
		/// brackets, a space, and then the weight value.
		/// </remarks>
		public override string ToString() {
			// Pads the binary form to at least three digits, so code 2 with weight 0.375 shows as
			// [010] 0.375, while code 8 would show four digits.
			return string.Format("[{0}] {1}",Convert.ToString(Code,2).PadLeft(3,'0'),Weight);
		}
	}
}
