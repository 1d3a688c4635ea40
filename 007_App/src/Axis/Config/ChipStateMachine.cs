/*
 * Defines the chip's operating states for a C.km base. Each state is a named C.Command paired with
 * a B.T value and exposed through overridden getter and setter pairs. The constructor creates the
 * commands, points several roles at existing ones, and passes the eight distinct states to A.
 */
namespace Axis.Config
{
    class ChipStateMachine : C.km
    {
        #region State Name
        /// <summary>
        /// One field per role. After construction some roles share one object: Entry with
        /// FlashProgram, and Exit and Idle with Measurement, so a reference comparison treats them
        /// as the same state.
        /// </summary>
        C.Command initializing;
        C.Command sensing;
        C.Command doze;
        C.Command sleep;
        C.Command command;
        C.Command flashProgram;
        C.Command entry;
        C.Command parameterProgram;
        C.Command exit;
        C.Command fallback;
        C.Command idle;
        C.Command measurement;

        /// <summary>
        /// Reachable only through Fallback, and left out of the array given to A.
        /// </summary>
        C.Command undefined;
        #endregion

        #region States
        /// <summary>
        /// Each getter returns the field set in the constructor; the setters are protected, so only
        /// this class or its base can reassign a role.
        /// </summary>
        public override C.Command Initializing()
        {
            return initializing;
        }
        protected override void SetInitializing(C.Command state)
        {
            initializing = state;
        }
        public override C.Command Sensing()
        {
            return sensing;
        }
        protected override void SetSensing(C.Command state)
        {
            sensing = state;
        }
        public override C.Command Doze()
        {
            return doze;
        }
        protected override void SetDoze(C.Command state)
        {
            doze = state;
        }
        public override C.Command Sleep()
        {
            return sleep;
        }
        protected override void SetSleep(C.Command state)
        {
            sleep = state;
        }
        public override C.Command Command()
        {
            return command;
        }
        protected override void SetCommand(C.Command state)
        {
            command = state;
        }
        public override C.Command FlashProgram()
        {
            return flashProgram;
        }
        protected override void SetFlashProgram(C.Command state)
        {
            flashProgram = state;
        }
        public override C.Command Entry()
        {
            return entry;
        }
        protected override void SetEntry(C.Command state)
        {
            entry = state;
        }
        public override C.Command ParameterProgram()
        {
            return parameterProgram;
        }
        protected override void SetParameterProgram(C.Command state)
        {
            parameterProgram = state;
        }
        public override C.Command Exit()
        {
            return exit;
        }
        protected override void SetExit(C.Command state)
        {
            exit = state;
        }
        public override C.Command Fallback()
        {
            return fallback;
        }
        protected override void SetFallback(C.Command state)
        {
            fallback = state;
        }
        public override C.Command Idle()
        {
            return idle;
        }
        protected override void SetIdle(C.Command state)
        {
            idle = state;
        }
        public override C.Command Measurement()
        {
            return measurement;
        }
        protected override void SetMeasurement(C.Command state)
        {
            measurement = state;
        }
        #endregion

        #region Constructor
        public ChipStateMachine()
            : base()
        {
            // Measurement is created first because Exit and Idle are later set to that same
            // object, and Undefined is created early for Fallback. Moving SetExit or SetIdle ahead
            // of this line would store null.
            SetMeasurement(new C.Command("Measurement", global::B.T.E));
            undefined = new C.Command("Undefined", global::B.T.e);

            SetInitializing(new C.Command("Initializing", global::B.T.A));
            SetSensing(new C.Command("Sensing", global::B.T.a));
            SetDoze(new C.Command("Doze", global::B.T.B));
            SetSleep(new C.Command("Sleep", global::B.T.b));
            SetCommand(new C.Command("Command", global::B.T.c));
            SetFlashProgram(new C.Command("FlashProgram", global::B.T.D));
            // Entry reuses the FlashProgram object, which must already be set at this point.
            SetEntry(FlashProgram());
            SetParameterProgram(new C.Command("ParameterProgram", global::B.T.d));
            SetExit(Measurement());
            SetFallback(undefined);
            SetIdle(Measurement());

            // Passes eight distinct commands in this order. Entry, Exit, Idle and Fallback are not
            // listed separately, and Undefined is absent.
            A(new C.Command[] { Initializing(), Sensing(), Doze(), Sleep(), Command(), FlashProgram(), ParameterProgram(), Measurement() });
        }
        #endregion
    }
}
