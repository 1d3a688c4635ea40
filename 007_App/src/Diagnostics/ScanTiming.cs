/*
 * Holds one scan's timing in clock cycles and moves it between three forms: seven named words read
 * and written through a DeviceContext, the fields of a D parameter set, and microsecond values
 * converted at the 16 MHz clock. Every load path ends in ApplyRegisters, and ComputeRegisters
 * undoes it. The window, burst and line lengths are derived values that RecalculateDerived
 * rebuilds from the settable fields. IsValid checks both the field limits and that these derived
 * values are current, so changing a field through a setter must be followed by RecalculateDerived
 * before validating.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using App.Merging;
using App.ParameterLinks;

namespace Diagnostics
{
	internal class ScanTiming
	{
		private int numBursts;

		private int numEdges;

		private DiagnosticStatus burstPolarity;

		/// <summary>
		/// Only the copy constructor writes this, copying another instance's value, so every
		/// instance keeps 16000000 cycles per second for all time conversions.
		/// </summary>
		private double clockFrequency = 16000000.0;

		private uint burstFir0 = 16843009u;

		private uint burstFir1 = 16843009u;

		private int init;

		private int adcClockDelay;

		private int adcClockLow;

		private int adcClockHigh;

		private int adcClockNumber;

		private int csaReset;

		private int csaInit;

		private int cdoeDelay;

		private int inj;

		private int scanEndWait;

		/// <summary>
		/// This and the following window and length fields are derived by RecalculateDerived and
		/// stay stale after any settable field changes until it runs again.
		/// </summary>
		private int adcWindow;

		private int csaWindow;

		private int csaInitWindow;

		private int burstLength;

		private int injWindow;

		private int lineLength;

		/// <summary>
		/// Each minimum equals the offset ApplyRegisters adds when reading that field, and IsValid
		/// tests the fields against these inclusive limits.
		/// </summary>
		public static readonly ValueRange InitRange = new ValueRange(minimum: 1, maximum: 64);

		public static readonly ValueRange CsaResetRange = new ValueRange(minimum: 2, maximum: 513);

		public static readonly ValueRange CsaInitRange = new ValueRange(minimum: 1, maximum: 256);

		public static readonly ValueRange CdoeDelayRange = new ValueRange(minimum: 1, maximum: 512);

		public static readonly ValueRange InjRange = new ValueRange(minimum: 1, maximum: 2048);

		[Obfuscation(Exclude = true)]
		public int NumBursts
		{
			get
			{
				return numBursts;
			}
			set
			{
				numBursts = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int NumEdges
		{
			get
			{
				return numEdges;
			}
			set
			{
				numEdges = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public DiagnosticStatus BurstPolarity
		{
			get
			{
				return burstPolarity;
			}
			set
			{
				burstPolarity = value;
			}
		}

		[SpecialName]
		public double GetClockFrequency()
		{
			return clockFrequency;
		}

		[SpecialName]
		private void SetClockFrequency(double value)
		{
			clockFrequency = value;
		}

		[Obfuscation(Exclude = true)]
		public int Init
		{
			get
			{
				return init;
			}
			set
			{
				init = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int ADCClockDelay
		{
			get
			{
				return adcClockDelay;
			}
			private set
			{
				adcClockDelay = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int ADCClockLow
		{
			get
			{
				return adcClockLow;
			}
			private set
			{
				adcClockLow = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int ADCClockHigh
		{
			get
			{
				return adcClockHigh;
			}
			private set
			{
				adcClockHigh = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int ADCClockNumber
		{
			get
			{
				return adcClockNumber;
			}
			private set
			{
				adcClockNumber = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int CsaReset
		{
			get
			{
				return csaReset;
			}
			set
			{
				csaReset = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int CsaInit
		{
			get
			{
				return csaInit;
			}
			set
			{
				csaInit = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int CDOEDelay
		{
			get
			{
				return cdoeDelay;
			}
			set
			{
				cdoeDelay = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int Inj
		{
			get
			{
				return inj;
			}
			set
			{
				inj = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public int ScanEndWait
		{
			get
			{
				return scanEndWait;
			}
			private set
			{
				scanEndWait = value;
			}
		}

		[SpecialName]
		public int GetAdcWindow()
		{
			return adcWindow;
		}

		[SpecialName]
		private void SetAdcWindow(int value)
		{
			adcWindow = value;
		}

		[SpecialName]
		public int GetCsaWindow()
		{
			return csaWindow;
		}

		[SpecialName]
		private void SetCsaWindow(int value)
		{
			csaWindow = value;
		}

		[SpecialName]
		public int GetCsaInitWindow()
		{
			return csaInitWindow;
		}

		[SpecialName]
		private void SetCsaInitWindow(int value)
		{
			csaInitWindow = value;
		}

		[SpecialName]
		public int GetBurstLength()
		{
			return burstLength;
		}

		[SpecialName]
		private void SetBurstLength(int value)
		{
			burstLength = value;
		}

		[SpecialName]
		public int GetInjWindow()
		{
			return injWindow;
		}

		[SpecialName]
		private void SetInjWindow(int value)
		{
			injWindow = value;
		}

		[SpecialName]
		public int GetLineLength()
		{
			return lineLength;
		}

		[SpecialName]
		private void SetLineLength(int value)
		{
			lineLength = value;
		}

		/// <summary>
		/// Leaves every timing field zero; the factories fill it through ApplyRegisters before
		/// handing it out.
		/// </summary>
		private ScanTiming()
		{
		}

		/// <summary>
		/// Copies only the settable fields and then rebuilds the derived ones, so the copy is
		/// consistent even if the source's derived values were stale.
		/// </summary>
		public ScanTiming(ScanTiming from)
		{
			SetClockFrequency(from.GetClockFrequency());
			NumBursts = from.NumBursts;
			NumEdges = from.NumEdges;
			burstFir0 = from.burstFir0;
			burstFir1 = from.burstFir1;
			BurstPolarity = from.BurstPolarity;
			Init = from.Init;
			ADCClockDelay = from.ADCClockDelay;
			ADCClockLow = from.ADCClockLow;
			ADCClockHigh = from.ADCClockHigh;
			ADCClockNumber = from.ADCClockNumber;
			CsaReset = from.CsaReset;
			CsaInit = from.CsaInit;
			CDOEDelay = from.CDOEDelay;
			Inj = from.Inj;
			ScanEndWait = from.ScanEndWait;
			RecalculateDerived();
		}

		public ScanTiming CreateDefault()
		{
			return new ScanTiming();
		}

		public ScanTiming Clone()
		{
			CreateDefault();
			return (ScanTiming)MemberwiseClone();
		}

		public void LoadRegisters(D source)
		{
			ApplyRegisters(source.drl, source.drm, (uint)(ushort)source.drr, source.drp, source.drq, source.drn, source.dro);
			RecalculateDerived();
		}

		/// <summary>
		/// For the three filters SetBurstFilter accepts, this is its exact inverse; any other
		/// polarity value reads back as Undefined, which SetBurstFilter rejects.
		/// </summary>
		[SpecialName]
		public DiagnosticFilter GetBurstFilter()
		{
			return BurstPolarity switch
			{
				DiagnosticStatus.BandPass => DiagnosticFilter.BandPass, 
				DiagnosticStatus.HighPass => DiagnosticFilter.HighPass, 
				DiagnosticStatus.LowPass => DiagnosticFilter.LowPass, 
				_ => DiagnosticFilter.Undefined, 
			};
		}

		[SpecialName]
		public void SetBurstFilter(DiagnosticFilter SW)
		{
			switch (SW)
			{
			case DiagnosticFilter.LowPass:
				BurstPolarity = DiagnosticStatus.LowPass;
				break;
			case DiagnosticFilter.BandPass:
				BurstPolarity = DiagnosticStatus.BandPass;
				break;
			case DiagnosticFilter.HighPass:
				BurstPolarity = DiagnosticStatus.HighPass;
				break;
			default:
				throw new ArgumentOutOfRangeException("Invalid filter type.");
			}
		}

		/// <summary>
		/// Codes 0, 1 and 2 give 1, 2 and 4 edges through 1 &lt;&lt; code, and code 3 throws.
		/// ComputeRegisters encodes the reverse and writes code 2 for any count other than 1 or 2.
		/// </summary>
		private static int DecodeEdgeCount(byte code)
		{
			if (code <= 2)
			{
				return 1 << code;
			}
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Divides by the clock and by unit, so with the default unit the result is in
		/// microseconds: 16 cycles / 16e6 / 1e-6 = 1.0.
		/// </summary>
		public double CyclesToSeconds(int cycles, double unit = 1E-06)
		{
			return (double)cycles / GetClockFrequency() / unit;
		}

		/// <summary>
		/// Takes time in the given unit: 2.5 µs * 16e6 * 1e-6 = 40 cycles. Math.Round rounds halves
		/// to even, so 0.03125 µs (0.5 cycles) gives 0.
		/// </summary>
		public int SecondsToCycles(double time, double unit = 1E-06)
		{
			return (int)Math.Round(time * GetClockFrequency() * unit);
		}

		/// <summary>
		/// Snaps a time to the cycle grid: 1.03 µs is 16.48 cycles, which rounds to 16 and returns
		/// 1.0.
		/// </summary>
		public double RoundTripSeconds(double time, double unit = 1E-06)
		{
			return CyclesToSeconds(SecondsToCycles(time, unit), unit);
		}

		public decimal RoundTripSecondsDecimal(decimal time, double unit = 1E-06)
		{
			return (decimal)RoundTripSeconds((double)time, unit);
		}

		public static ScanTiming CreateFromDevice(DeviceContext mpf, string section)
		{
			ScanTiming t = new ScanTiming();
			t.LoadFromDeviceRegisters(mpf, "Touch Frontend", section);
			return t;
		}

		public static ScanTiming CreateFromRegisters(D source)
		{
			ScanTiming t = new ScanTiming();
			t.ApplyRegisters(source.drl, source.drm, (uint)(ushort)source.drr, source.drp, source.drq, source.drn, source.dro);
			return t;
		}

		/// <summary>
		/// The seven names must match those WriteToDevice writes, and the values go to
		/// ApplyRegisters in its parameter order, not in the order they are read.
		/// </summary>
		protected void LoadFromDeviceRegisters(DeviceContext mpf, string group, string record)
		{
			uint pol = (uint)mpf.a(group, record, "BURST_POL", true).b();
			uint clk = (uint)mpf.a(group, record, "ADC_CLK_CTRL", true).b();
			uint end = (uint)mpf.a(group, record, "CONFIG0", true).b();
			uint num = (uint)mpf.a(group, record, "CONFIG1", true).b();
			uint wait = (uint)mpf.a(group, record, "SCAN_END_WAIT", true).b();
			uint fir = (uint)mpf.a(group, record, "BURST_FIR0", true).b();
			uint fir2 = (uint)mpf.a(group, record, "BURST_FIR1", true).b();
			ApplyRegisters(end, num, pol, fir, fir2, clk, wait);
		}

		/// <summary>
		/// The +1 and +2 offsets added while unpacking are subtracted again in ComputeRegisters, so
		/// a stored zero means the field's minimum; for example, a CsaReset field of 0 is read as 2
		/// cycles. NumBursts and ADCClockNumber carry no offset. Both methods must pass the same
		/// pair of numbers for each field.
		/// </summary>
		protected void ApplyRegisters(uint end, uint num, uint pol, uint fir, uint fir2, uint clk, uint wait)
		{
			BurstPolarity = (DiagnosticStatus)(ushort)pol;
			burstFir0 = fir;
			burstFir1 = fir2;
			ADCClockDelay = (int)(C.G.A(clk, 0, 5) + 1);
			ADCClockLow = (int)(C.G.A(clk, 12, 4) + 1);
			ADCClockHigh = (int)(C.G.A(clk, 8, 4) + 1);
			ADCClockNumber = (int)C.G.A(clk, 16, 4);
			Init = (int)(C.G.A(end, 0, 6) + 1);
			CsaReset = (int)(C.G.A(end, 16, 9) + 2);
			CsaInit = (int)(C.G.A(end, 8, 8) + 1);
			CDOEDelay = (int)(C.G.A(num, 0, 9) + 1);
			Inj = (int)(C.G.A(num, 12, 11) + 1);
			NumBursts = (int)C.G.A(num, 28, 4);
			byte edge = (byte)C.G.A(num, 24, 2);
			// An edge code of 3 throws here, after the fields above have already been overwritten.
			NumEdges = DecodeEdgeCount(edge);
			ScanEndWait = (int)(wait + 1);
			RecalculateDerived();
		}

		/// <summary>
		/// Uses only the settable fields, so the words written do not depend on whether the derived
		/// values are current.
		/// </summary>
		public void WriteToDevice(DeviceContext mpf, string group, string record)
		{
			ComputeRegisters(out var end, out var num, out var pol, out var fir, out var fir2, out var clk, out var wait);
			mpf.a(group, record, "CONFIG0", true).A((long)end);
			mpf.a(group, record, "CONFIG1", true).A((long)num);
			mpf.a(group, record, "BURST_POL", true).A((long)pol);
			mpf.a(group, record, "ADC_CLK_CTRL", true).A((long)clk);
			mpf.a(group, record, "SCAN_END_WAIT", true).A((long)wait);
			mpf.a(group, record, "BURST_FIR0", true).A((long)fir);
			mpf.a(group, record, "BURST_FIR1", true).A((long)fir2);
		}

		public void StoreRegisters(ref D param)
		{
			uint end;
			uint num;
			uint pol;
			uint clk;
			uint wait;
			uint fir;
			uint fir2;
			ComputeRegisters(out end, out num, out pol, out fir, out fir2, out clk, out wait);
			param.drl = end;
			param.drm = num;
			param.drr = (DiagnosticStatus)(ushort)pol;
			param.drp = fir;
			param.drq = fir2;
			param.drn = clk;
			param.dro = wait;
		}

		/// <summary>
		/// Each word starts from zero, so no bits from an earlier value survive. Example: CsaReset
		/// 369 is stored as 367 and read back as 369.
		/// </summary>
		public void ComputeRegisters(out uint end, out uint num, out uint pol, out uint fir, out uint fir2, out uint clk, out uint wait)
		{
			uint edge;
			if (NumEdges == 1)
			{
				edge = 0u;
			}
			else if (NumEdges == 2)
			{
				edge = 1u;
			}
			else
			{
				edge = 2u;
			}
			pol = (ushort)BurstPolarity;
			fir = burstFir0;
			fir2 = burstFir1;
			clk = 0u;
			clk = C.G.A(clk, 0, 5, ADCClockDelay - 1);
			clk = C.G.A(clk, 12, 4, ADCClockLow - 1);
			clk = C.G.A(clk, 8, 4, ADCClockHigh - 1);
			clk = C.G.A(clk, 16, 4, ADCClockNumber);
			end = 0u;
			end = C.G.A(end, 0, 6, Init - 1);
			end = C.G.A(end, 8, 8, CsaInit - 1);
			end = C.G.A(end, 16, 9, CsaReset - 2);
			num = 0u;
			num = C.G.A(num, 0, 9, CDOEDelay - 1);
			num = C.G.A(num, 12, 11, Inj - 1);
			num = C.G.A(num, 24, 2, edge);
			num = C.G.A(num, 28, 4, NumBursts);
			wait = (uint)(ScanEndWait - 1);
		}

		/// <summary>
		/// Each step reads values set by the previous ones. With the values TryConfigure sets,
		/// delay 2, high 1, low 8 and 11 clocks give an ADC window of 2 + 9 * 11 = 101. Then Init
		/// 2, CsaReset 369, CsaInit 8, Inj 80 and 4 edges give a burst of 2 + 101 + 369 + 8 + 320 =
		/// 800, and 4 bursts give a line of 3200.
		/// </summary>
		public void RecalculateDerived()
		{
			SetAdcWindow(ADCClockDelay + (ADCClockHigh + ADCClockLow) * ADCClockNumber);
			SetCsaWindow(GetAdcWindow() + CsaReset);
			SetCsaInitWindow(CsaInit);
			SetInjWindow(SubtractCycles(Inj, CDOEDelay));
			SetBurstLength(SumTimingTerms(Init, GetAdcWindow(), CsaReset, CsaInit, Inj, NumEdges));
			SetLineLength(GetBurstLength() * NumBursts);
		}

		public static int SumTimingTerms(int init, int adcclk, int csareset, int csainit, int injdly, int edges)
		{
			return init + adcclk + csareset + csainit + injdly * edges;
		}

		public static int SubtractCycles(int totalcyc, int injdly)
		{
			return totalcyc - injdly;
		}

		/// <summary>
		/// The first argument is the requested burst length and csareset is the smallest CsaReset
		/// accepted. The cycles left after Init, CsaInit, the ADC window and injdly per edge become
		/// CsaReset, and any excess over 513 moves into CsaInit, failing if that passes 256.
		/// Example: with Init 2, CsaInit 8, window 101, 4 edges and injdly 100, a request of 1100
		/// leaves 589. That gives CsaReset 513 and CsaInit 84, and the recalculated burst is again
		/// 1100.
		/// </summary>
		public bool TrySetScanWindow(int init, int injdly, int csareset)
		{
			int exptime = init - (Init + CsaInit + injdly * NumEdges) - GetAdcWindow();
			if (exptime >= csareset)
			{
				int csainit = CsaInit;
				if (exptime > CsaResetRange.Maximum)
				{
					csainit += exptime - CsaResetRange.Maximum;
					if (csainit > CsaInitRange.Maximum)
					{
						return false;
					}
					exptime = CsaResetRange.Maximum;
				}
				SetBurstLength(init);
				Inj = injdly;
				CsaReset = exptime;
				CsaInit = csainit;
				RecalculateDerived();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Divides the cycles left after Init, CsaInit, one injdly and the ADC window by the edge
		/// count, rounding down; a remainder below zero gives a negative result.
		/// </summary>
		public int FloorEdgeCount(int init, int injdly)
		{
			return (int)Math.Floor((double)(init - (Init + CsaInit + injdly + GetAdcWindow())) / (double)NumEdges);
		}

		/// <summary>
		/// Assumes CsaReset at its 513 maximum and returns the smallest per-edge value that fills
		/// the rest of the length, never below 1. Example: 3000 with Init 2, CsaInit 8 and window
		/// 101 leaves 2376, which over 4 edges gives 594.
		/// </summary>
		public int CeilingLineTiming(int init)
		{
			int inj = (int)Math.Ceiling((double)(init - (Init + CsaInit + CsaResetRange.Maximum + GetAdcWindow())) / (double)NumEdges);
			if (inj < InjRange.Minimum)
			{
				inj = InjRange.Minimum;
			}
			return inj;
		}

		/// <summary>
		/// Times are in microseconds. The ADC settings and CsaInit are fixed, Inj takes maxLine in
		/// cycles, and CsaReset takes whatever makes the burst equal baseLine. Example: maxLine 5,
		/// baseLine 50, minExp 2 and 4 edges give Inj 80, CsaReset 800 - (2 + 101 + 8 + 320) = 369
		/// and CDOEDelay 80 - 32 + 1 = 49. Only positivity is checked here; IsValid applies the
		/// upper limits.
		/// </summary>
		public bool TryConfigure(int bursts, int edges, DiagnosticFilter filt, float maxLine, float baseLine, float minExp)
		{
			// The local names do not match the fields they end up in, so follow the assignments
			// below.
			int num = 2;
			int init = 2;
			int adcdly = 8;
			int adcoff = 1;
			int adcnum = 11;
			int adcCycles = init + (adcdly + adcoff) * adcnum;
			int expmax = SecondsToCycles(maxLine);
			int expbase = SecondsToCycles(baseLine);
			int expmin = SecondsToCycles(minExp);
			int injdly = 8;
			int csareset = expbase - (num + adcCycles + injdly + expmax * edges);
			int rem = expmax - expmin + 1;
			if (!CsaResetRange.Contains(csareset) || rem < 1)
			{
				return false;
			}
			Init = num;
			ADCClockDelay = init;
			ADCClockLow = adcdly;
			ADCClockHigh = adcoff;
			ADCClockNumber = adcnum;
			CsaInit = injdly;
			CsaReset = csareset;
			Inj = expmax;
			NumBursts = bursts;
			NumEdges = edges;
			// Throws for any filter other than a, b or B, after the fields above have already been
			// overwritten.
			SetBurstFilter(filt);
			CDOEDelay = rem;
			RecalculateDerived();
			return true;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat("MSTCON Clock = {0}MHz", GetClockFrequency() / 1000000.0);
			sb.AppendLine();
			sb.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}, Burst polarity=0x{3:X}", NumBursts, NumEdges, C.E.A(GetBurstFilter()), (ushort)BurstPolarity);
			sb.AppendLine();
			sb.AppendLine("ADC Timing (Cycles):");
			sb.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", ADCClockDelay, ADCClockHigh, ADCClockLow, ADCClockNumber);
			sb.AppendLine();
			sb.AppendLine("Burst/Edge/Line Timing (Cycles):");
			sb.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}", Init, CsaInit, CsaReset, CDOEDelay, Inj);
			sb.AppendLine();
			sb.AppendFormat("  Burst = {0}", GetBurstLength());
			sb.AppendLine();
			sb.AppendFormat("  Line = {0}", GetLineLength());
			sb.AppendLine();
			sb.AppendFormat("  ScanEndWait = {0}", ScanEndWait);
			sb.AppendLine();
			return sb.ToString();
		}

		/// <summary>
		/// Also requires exactly 11 ADC clocks, only filter value zero or b, and 4 or 8 bursts when
		/// the filter is b. The last six checks fail if RecalculateDerived has not run since a
		/// field changed.
		/// </summary>
		public bool IsValid()
		{
			if (NumBursts < 1 || NumBursts > 8)
			{
				return false;
			}
			if (NumEdges != 1 && NumEdges != 2 && NumEdges != 4)
			{
				return false;
			}
			if (GetBurstFilter() != 0 && GetBurstFilter() != DiagnosticFilter.BandPass)
			{
				return false;
			}
			if (GetBurstFilter() == DiagnosticFilter.BandPass && NumBursts != 4 && NumBursts != 8)
			{
				return false;
			}
			if (Init < 1 || Init > 64)
			{
				return false;
			}
			if (ADCClockDelay < 1 || ADCClockDelay > 32)
			{
				return false;
			}
			if (ADCClockLow < 1 || ADCClockLow > 16)
			{
				return false;
			}
			if (ADCClockHigh < 1 || ADCClockHigh > 16)
			{
				return false;
			}
			if (ADCClockNumber != 11)
			{
				return false;
			}
			if (!CsaResetRange.Contains(CsaReset))
			{
				return false;
			}
			if (!CsaInitRange.Contains(CsaInit))
			{
				return false;
			}
			if (!CdoeDelayRange.Contains(CDOEDelay))
			{
				return false;
			}
			if (!InjRange.Contains(Inj))
			{
				return false;
			}
			if (ScanEndWait < 1 || ScanEndWait > 16777216)
			{
				return false;
			}
			if (GetAdcWindow() != ADCClockDelay + (ADCClockHigh + ADCClockLow) * ADCClockNumber)
			{
				return false;
			}
			if (GetCsaWindow() != GetAdcWindow() + CsaReset)
			{
				return false;
			}
			if (GetCsaInitWindow() != CsaInit)
			{
				return false;
			}
			if (GetInjWindow() != Inj - CDOEDelay)
			{
				return false;
			}
			if (GetBurstLength() != Init + GetCsaWindow() + GetCsaInitWindow() + Inj * NumEdges)
			{
				return false;
			}
			if (GetLineLength() != GetBurstLength() * NumBursts)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both limits are inclusive, and the defaults span the whole int range.
		/// </summary>
		public struct ValueRange
		{
			public int Minimum;

			public int Maximum;

			public ValueRange(int minimum = int.MinValue, int maximum = int.MaxValue)
			{
				Minimum = minimum;
				Maximum = maximum;
			}

			public bool Contains(int value)
			{
				return value >= Minimum && !(value > Maximum);
			}
		}
	}
}
