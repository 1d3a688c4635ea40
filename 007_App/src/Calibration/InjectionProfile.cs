using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BELNOREX;
using Newtonsoft.Json;

namespace Calibration
{
	internal class InjectionProfile
	{
		public float InjectionTime { get; private set; }

		public float[] BurstTimes { get; private set; }

		public Segment[] Segments { get; private set; }

		// The first line holds the injection and burst times as JSON,
		// the following lines hold the segments as comma-separated values.
		public static InjectionProfile Load(StreamReader reader)
		{
			InjectionProfile profile = new InjectionProfile();

			TinjTburstJsonClass header = JsonConvert.DeserializeObject<TinjTburstJsonClass>(reader.ReadLine());

			profile.InjectionTime = header.t_inj;

			profile.BurstTimes = header.t_burst.ToArray();

			string line;
			List<Segment> list = new List<Segment>();
			while ((line = reader.ReadLine()) != null)
			{
				string[] array = line.Split(new char[] { ',' });
				// Rows without exactly nine fields are skipped without an error.
				if (array.Length == 9)
				{
					// float.Parse throws on any value that does not parse in the invariant culture.
					float[] values = Array.ConvertAll(array, s => float.Parse(s, CultureInfo.InvariantCulture));
					// "1,2,3,4,5,6,7,8,9" gives level/time pairs (1,2), (3,4), (5,6), (7,8) and
					// duration 9.
					SamplePoint[] points = new SamplePoint[4]
					{
						new SamplePoint(values[0], values[1]),
						new SamplePoint(values[2], values[3]),
						new SamplePoint(values[4], values[5]),
						new SamplePoint(values[6], values[7])
					};
					Segment segment = new Segment(values[8], points);
					list.Add(segment);
				}
			}
			profile.Segments = list.ToArray();
			return profile;
		}
	}
}
