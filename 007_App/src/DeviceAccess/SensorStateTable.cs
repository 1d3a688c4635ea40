/*
 * Maps each slot of StateTableBase to a Channel, with one private field per getter/setter override
 * pair. The constructor creates seven distinct named channels plus an Undefined one, then points
 * the remaining slots at existing instances. Several slots therefore share one object, and a
 * change made through one of them shows through the others. Finally it passes the seven distinct
 * channels, as an array, to the array overload of A.
 */
using Capture;
using ChipConfig;

namespace DeviceAccess
{
    class SensorStateTable : StateTableBase
    {
		private Channel initializingState;
		protected override void A (Channel r)
		{
			this.initializingState = r;
		}
		public override Channel A ()
		{
			return this.initializingState;
		}


		private Channel sensingState;
		protected override void a (Channel r)
		{
			this.sensingState = r;
		}
		public override Channel a ()
		{
			return this.sensingState;
		}


		private Channel dozeState;
		protected override void B (Channel r)
		{
			this.dozeState = r;
		}
		public override Channel B ()
		{
			return this.dozeState;
		}


		private Channel sleepState;
		protected override void b (Channel r)
		{
			this.sleepState = r;
		}
		public override Channel b ()
		{
			return this.sleepState;
		}


		private Channel commandState;
		protected override void C (Channel r)
		{
			this.commandState = r;
		}
		public override Channel C ()
		{
			return this.commandState;
		}


		private Channel flashProgramState;
		protected override void c (Channel r)
		{
			this.flashProgramState = r;
		}
		public override Channel c ()
		{
			return this.flashProgramState;
		}


		private Channel flashState;
		protected override void D (Channel r)
		{
			this.flashState = r;
		}
		public override Channel D ()
		{
			return this.flashState;
		}


		private Channel hostCommandState;
		protected override void d (Channel r)
		{
			this.hostCommandState = r;
		}
		public override Channel d ()
		{
			return this.hostCommandState;
		}


		private Channel testState;
		protected override void E (Channel r)
		{
			this.testState = r;
		}
		public override Channel E ()
		{
			return this.testState;
		}


		private Channel unknownState;
		protected override void e (Channel r)
		{
			this.unknownState = r;
		}
		public override Channel e ()
		{
			return this.unknownState;
		}


		private Channel calibrationState;
		protected override void F (Channel r)
		{
			this.calibrationState = r;
		}
		public override Channel F ()
		{
			return this.calibrationState;
		}


		private Channel measurementState;
		protected override void f (Channel r)
		{
			this.measurementState = r;
		}
		public override Channel f ()
		{
			return this.measurementState;
		}

		/// <summary>
		/// Held only here, with no getter of its own; the e slot refers to it.
		/// </summary>
		private Channel undefinedState;

		public SensorStateTable()
		{
			// f is filled first because E and F below copy it; if it were set later, they would
			// receive null.
			this.f (new Channel ("Measurement", FilterKind.Locked));
			this.undefinedState = new Channel ("Undefined", FilterKind.Invalid);
			this.A (new Channel ("Initializing", FilterKind.Unset));
			this.a (new Channel ("Sensing", FilterKind.Custom));
			this.B (new Channel ("Doze", FilterKind.Preset));
			this.b (new Channel ("Sleep", FilterKind.Auto));
			this.C (new Channel ("Command", FilterKind.Bypass));
			this.c (new Channel ("FlashProgram", FilterKind.Tuned));
			// D reuses the FlashProgram channel and d reuses the Command channel, so c and C must
			// be assigned before these lines.
			this.D (this.c ());
			this.d (this.C ());
			this.E (this.f ());
			this.e (this.undefinedState);
			this.F (this.f ());
			// The array lists Initializing, Sensing, Doze, Sleep, Command, FlashProgram and
			// Measurement in that order, leaving out Undefined and the aliased slots.
			this.A (new Channel[] { this.A (), this.a (), this.B (), this.b (), this.C (), this.c (), this.f () });
		}
    }
}
