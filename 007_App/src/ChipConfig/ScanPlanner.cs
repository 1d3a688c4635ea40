/*
 * Plans and runs a two-level sweep over burst length and injection time for a frontend
 * configuration. The constructor derives default ranges from the base config and the device frame
 * rate. BuildScanPoints walks burst cycles and, for each, every fitting injection count, keeping a
 * settings snapshot per point. Validate checks the range and that at least one point exists.
 * EvaluatePoint applies one point to the device and reduces a measurement to a sigma and a mean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CheckFramework;

namespace ChipConfig
{
	internal class ScanPlanner
	{
		private IDevice device;

		private FrontendConfig baseConfig;

		private BurstMode burstMode;

		private int burstCyclesStart;

		private int burstCyclesEnd;

		private int burstCyclesStep = 1;

		private int injCyclesStart;

		private int injCyclesStep = 1;

		private int csaResetLowBound;

		private byte csaLpf;

		[Obfuscation(Exclude = true)]
		public BurstMode BurstEdgeFilterMode
		{
			get
			{
				return burstMode;
			}
			set
			{
				burstMode = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int BurstCyclesStart
		{
			get
			{
				return burstCyclesStart;
			}
			set
			{
				burstCyclesStart = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int BurstCyclesEnd
		{
			get
			{
				return burstCyclesEnd;
			}
			set
			{
				burstCyclesEnd = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int BurstCyclesStep
		{
			get
			{
				return burstCyclesStep;
			}
			set
			{
				burstCyclesStep = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int InjCyclesStart
		{
			get
			{
				return injCyclesStart;
			}
			set
			{
				injCyclesStart = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int InjCyclesStep
		{
			get
			{
				return injCyclesStep;
			}
			set
			{
				injCyclesStep = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int CsaResetLowBound
		{
			get
			{
				return csaResetLowBound;
			}
			set
			{
				csaResetLowBound = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public byte CsaLpf
		{
			get
			{
				return csaLpf;
			}
			set
			{
				csaLpf = value;
			}
		}

		public ScanPlanner(IDevice device, FrontendConfig config)
		{
			this.device = device;
			baseConfig = config;
			BurstEdgeFilterMode = FrontendConfig.ToBurstMode(config.burst.NumBursts, config.burst.NumEdges, config.burst.GetFilterType());
			BurstCyclesStart = config.burst.TimeToCycles(20.0, 1E-06);
			// The end comes from ComputeBurstLimit, converted with the same 1E-06 scale used for
			// the start value of 20.
			BurstCyclesEnd = config.burst.TimeToCycles(ComputeBurstLimit(device.GetFrameRate(), config.burst.NumBursts, 125), 1E-06);
			BurstCyclesStep = config.burst.TimeToCycles(1.0, 1E-06);
			InjCyclesStart = config.burst.Inj;
			InjCyclesStep = config.burst.TimeToCycles(1.0, 1E-06);
			CsaResetLowBound = config.burst.TimeToCycles(1.0, 1E-06);
			CsaLpf = config.CsaLpf;
		}

		private static double ComputeBurstLimit(int rate, int bursts, int divider)
		{
			// Example: rate 60, 4 bursts and divider 125 give 1e6 / 125 = 8000, then 8000 / 4 =
			// 2000, then 2000 / 60 ≈ 33.3, rounded up to 34.
			return Math.Ceiling(1E+06 / divider / bursts / rate);
		}

		private FrontendConfig CreateConfig()
		{
			// Works on a copy, so the planner's burst, edge, filter and CsaLpf values override the
			// base without touching baseConfig. Property changes made after construction therefore
			// apply at the next build.
			FrontendConfig frontendConfig = new FrontendConfig(baseConfig);
			frontendConfig.burst.NumBursts = BurstEdgeFilterMode.Bursts;
			frontendConfig.burst.NumEdges = BurstEdgeFilterMode.Edges;
			frontendConfig.burst.SetFilterType(BurstEdgeFilterMode.Filter);
			frontendConfig.CsaLpf = CsaLpf;
			return frontendConfig;
		}

		public string Validate()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = 0;
			// The range must hold at least two burst values: start 20, step 1 and end 20 fail,
			// since 21 > 20.
			if (BurstCyclesStart + BurstCyclesStep > BurstCyclesEnd)
			{
				stringBuilder.AppendLine("Error : Invalid burst range.");
				num++;
			}
			// Builds the whole point list just to count it.
			if (this.BuildScanPoints().Count == 0)
			{
				stringBuilder.AppendLine("Error : Reset/INJ time cannot fit into a burst. Make a burst longer or shorten Reset/INJ time.");
				num++;
			}
			if (num > 0)
			{
				return stringBuilder.ToString();
			}
			return null;
		}

		public List<ScanPoint> BuildScanPoints()
		{
			List<ScanPoint> list = new List<ScanPoint>();
			FrontendConfig template = CreateConfig();
			int resetLowBound = CsaResetLowBound;
			// A step of zero or less would never reach the end, so no points are built for it.
			if (BurstCyclesStep <= 0 || InjCyclesStep <= 0)
			{
				return list;
			}
			for (int i = BurstCyclesStart; i <= BurstCyclesEnd; i += BurstCyclesStep)
			{
				// A fresh copy is made for each burst value. Inside, the same copy is updated for
				// each injection count before its settings are taken.
				FrontendConfig config = new FrontendConfig(template);
				int num = config.burst.ComputeMaxEdges(i, resetLowBound);
				int num2 = config.burst.ComputeMinInjection(i);
				// Injection runs from the larger of InjCyclesStart and this burst's minimum up to
				// its maximum. When the minimum exceeds the maximum, this burst adds no points.
				// The result of TrySetLineTiming is not checked.
				for (int j = Math.Max(InjCyclesStart, num2); j <= num; j += InjCyclesStep)
				{
					config.burst.TrySetLineTiming(i, j, resetLowBound);
					list.Add(new ScanPoint
					{
						InjCycles = j,
						BurstCycles = i,
						Config = config.ToRawSettings()
					});
				}
			}
			return list;
		}

		public ScanResult EvaluatePoint(ScanPoint point)
		{
			device.ApplySettings(point.Config);
			CounterRecord record = device.Measure(16, 16);
			return new ScanResult
			{
				Sigma = Math.Sqrt((double)record.Errors / (double)record.Ticks),
				Mean = (double)record.Total / (double)(record.Hours * record.Minutes),
				Point = point
			};
		}


		public class ScanResult
		{
			public double Sigma;

			public double Mean;

			public ScanPoint Point;
		}

		public struct ScanPoint
		{
			public int InjCycles;

			public int BurstCycles;

			public RawSettings Config;
		}
	}
}
