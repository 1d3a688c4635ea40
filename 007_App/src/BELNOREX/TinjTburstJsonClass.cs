/*
 * Holds a deserialized JSON header: an injection time and burst-time list.
 */
using System.Collections.Generic;
using System.Reflection;

namespace BELNOREX
{
	[Obfuscation(Exclude = true)]
	internal class TinjTburstJsonClass
	{
		public float t_inj { get; set; }

		public List<float> t_burst { get; set; }
	}
}
