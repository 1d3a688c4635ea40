/*
 * Pairs a three-bit code with its level and formats it as, for example, "[101] 0.61875".
 */
using System;

namespace Diagnostics
{
	internal class CodeLevel
	{
		public byte code;

		public double level;

		public CodeLevel(byte idx, double gain)
		{
			code = idx;
			level = gain;
		}

		public override string ToString()
		{
			return string.Format("[{0}] {1}", Convert.ToString(code, 2).PadLeft(3, '0'), level);
		}
	}
}
