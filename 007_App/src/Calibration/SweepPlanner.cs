/*
 * Plans a sweep over burst length and injection length for a controller front end, and scores each
 * point of it. The constructor seeds the bounds from a base FrontendSettings and the controller.
 * Callers may change the public bounds, then ValidateSettings or EnumerateCandidates expands them
 * into TimingWindow entries, each holding an exported pattern. Evaluate passes one window's
 * pattern to the controller and turns the statistics it gets back into a ScanResult.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using ConfigFiles;

namespace Calibration
{
	internal class SweepPlanner
	{
		[Obfuscation(Exclude = true)]
		public BurstOption BurstEdgeFilterMode
		{
			get
			{
				return this.burstEdgeFilterMode;
			}
			set
			{
				this.burstEdgeFilterMode = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int BurstCyclesStart
		{
			get
			{
				return this.burstCyclesStart;
			}
			set
			{
				this.burstCyclesStart = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int BurstCyclesEnd
		{
			get
			{
				return this.burstCyclesEnd;
			}
			set
			{
				this.burstCyclesEnd = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int BurstCyclesStep
		{
			get
			{
				return this.burstCyclesStep;
			}
			set
			{
				this.burstCyclesStep = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int InjCyclesStart
		{
			get
			{
				return this.injCyclesStart;
			}
			set
			{
				this.injCyclesStart = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int InjCyclesStep
		{
			get
			{
				return this.injCyclesStep;
			}
			set
			{
				this.injCyclesStep = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int CsaResetLowBound
		{
			get
			{
				return this.csaResetLowBound;
			}
			set
			{
				this.csaResetLowBound = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public byte CsaLpf
		{
			get
			{
				return this.csaLpf;
			}
			set
			{
				this.csaLpf = value;
			}
		}

		/// <summary>
		/// Bounds are converted with TimeToCycles at scale 1E-06. The start comes from 20.0, both
		/// steps and the CSA reset floor from 1.0, and the end from ComputeBurstTime with divider
		/// 125. InjCyclesStart is copied from Inj without conversion.
		/// </summary>
		public SweepPlanner(ll controller, FrontendSettings settings)
		{
			this.controller = controller;
			this.baseSettings = settings;
			this.BurstEdgeFilterMode = FrontendSettings.FindBurstOption(settings.mstconConfig.NumBursts, settings.mstconConfig.NumEdges, settings.mstconConfig.GetFilterType());
			this.BurstCyclesStart = settings.mstconConfig.TimeToCycles(20.0, 1.0000000000000001E-06);
			this.BurstCyclesEnd = settings.mstconConfig.TimeToCycles(SweepPlanner.ComputeBurstTime(controller.g(), settings.mstconConfig.NumBursts, 125), 1.0000000000000001E-06);
			this.BurstCyclesStep = settings.mstconConfig.TimeToCycles(1.0, 1.0000000000000001E-06);
			this.InjCyclesStart = settings.mstconConfig.Inj;
			this.InjCyclesStep = settings.mstconConfig.TimeToCycles(1.0, 1.0000000000000001E-06);
			this.CsaResetLowBound = settings.mstconConfig.TimeToCycles(1.0, 1.0000000000000001E-06);
			this.CsaLpf = settings.CsaLpf;
		}

		/// <summary>
		/// The math is done in double because 1000000.0 is a double, so Ceiling rounds up any
		/// fraction. For example, rate 60, 4 bursts and divider 125 give 8000, then 2000, then
		/// 33.3, which is returned as 34.
		/// </summary>
		private static double ComputeBurstTime(int rate, int bursts, int divider)
		{
			return Math.Ceiling(1000000.0 / divider / bursts / rate);
		}

		/// <summary>
		/// The nested initializer sets NumBursts and NumEdges on the mstconConfig that the copy
		/// already holds, rather than replacing that object.
		/// </summary>
		private FrontendSettings CreateSettings()
		{
			FrontendSettings settings = new FrontendSettings(this.baseSettings)
			{
				mstconConfig = 
				{
					NumBursts = this.BurstEdgeFilterMode.Bursts,
					NumEdges = this.BurstEdgeFilterMode.Edges
				}
			};
			settings.mstconConfig.SetFilterType(this.BurstEdgeFilterMode.Polarity);
			settings.CsaLpf = this.CsaLpf;
			return settings;
		}

		/// <summary>
		/// Returns null when both checks pass, otherwise one line per failure. The range check
		/// needs one full step above the start: start 20 with step 1 passes only when the end is 21
		/// or more. The second check builds the whole candidate list just to test that it is not
		/// empty.
		/// </summary>
		public string ValidateSettings()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = 0;
			if (this.BurstCyclesStart + this.BurstCyclesStep > this.BurstCyclesEnd)
			{
				stringBuilder.AppendLine("Error : Invalid burst range.");
				num++;
			}
			if (this.EnumerateCandidates().Count == 0)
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

		/// <summary>
		/// Both loops are inclusive, and the CSA reset is fixed at CsaResetLowBound. Each burst
		/// length gets one fresh settings copy, and TryFitCsa refits that copy before each pattern
		/// is exported. A burst whose lower injection bound is above MaxCyclesPerEdge adds nothing.
		/// </summary>
		public List<TimingWindow> EnumerateCandidates()
		{
			List<TimingWindow> list = new List<TimingWindow>();
			FrontendSettings template = this.CreateSettings();
			int csaReset = this.CsaResetLowBound;
			// A step of zero or less would never advance, so no candidates are built for it.
			if (this.BurstCyclesStep <= 0 || this.InjCyclesStep <= 0)
			{
				return list;
			}
			for (int burstCycles = this.BurstCyclesStart; burstCycles <= this.BurstCyclesEnd; burstCycles += this.BurstCyclesStep)
			{
				FrontendSettings settings = new FrontendSettings(template);
				int maxInjCycles = settings.mstconConfig.MaxCyclesPerEdge(burstCycles, csaReset);
				int minInjCycles = settings.mstconConfig.MinimumInjection(burstCycles);
				int injCycles = Math.Max(this.InjCyclesStart, minInjCycles);
				while (injCycles <= maxInjCycles)
				{
					settings.mstconConfig.TryFitCsa(burstCycles, injCycles, csaReset);
					TimingWindow item;
					item.InjCycles = injCycles;
					item.BurstCycles = burstCycles;
					item.Pattern = settings.ExportFrontend();
					list.Add(item);
					injCycles += this.InjCyclesStep;
				}
			}
			return list;
		}

		/// <summary>
		/// ScaledRatio is the square root of Value1 over Flag3, and Efficiency is Value0 over Flag0
		/// times Flag1. Both are divided in double, so a zero denominator gives Infinity or NaN
		/// instead of throwing.
		/// </summary>
		public ScanResult Evaluate(TimingWindow window)
		{
			this.controller.A(window.Pattern);
			CalibrationWord stats = this.controller.A(16, 16);
			return new ScanResult
			{
				ScaledRatio = Math.Sqrt((double)stats.Value1 / (double)stats.Flag3),
				Efficiency = (double)stats.Value0 / (double)(stats.Flag0 * stats.Flag1),
				Window = window
			};
		}

		private ll controller;

		private FrontendSettings baseSettings;

		private BurstOption burstEdgeFilterMode;

		private int burstCyclesStart;

		private int burstCyclesEnd;

		private int burstCyclesStep = 1;

		private int injCyclesStart;

		private int csaResetLowBound;

		private int injCyclesStep = 1;

		private byte csaLpf;

		public class ScanResult
		{
			public double ScaledRatio;

			public double Efficiency;

			public TimingWindow Window;
		}

		public struct TimingWindow
		{
			public int InjCycles;

			public int BurstCycles;

			public F Pattern;
		}
	}
}
