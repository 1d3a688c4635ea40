using App.Merging;
using ConfigFiles;

namespace App.ParameterLinks
{
    /// <summary>
    /// One test of the sequence: GetName() is its name; the test runs on a device through Execute (or
    /// Evaluate, the name some tests give it) and returns its outcome.
    /// </summary>
    internal abstract class IMapView : C.ReportEntry
    {
        private readonly string name;

        protected IMapView(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        public virtual TestOutcome Execute(DeviceLink device, IControlHost host)
        {
            return this.Evaluate(device, host);
        }

        public virtual TestOutcome Evaluate(DeviceLink device, IControlHost host)
        {
            return null;
        }

        /// <summary>
        /// The outcome of one run: Passed() the verdict (SetVerdict changes it), Message() the message
        /// (SetMessage sets it); the report text at a level of detail (ToReport / Format) and the failure
        /// details (GetFailureDetails / Describe / GetLog, by the name each test gives them).
        /// </summary>
        internal abstract class TestOutcome : C.ReportEntry.TestResult
        {
            protected TestOutcome(string name, DeviceLink device, bool passed, C.TestKinds kind, bool stopped, string message)
                : base(name, device, passed, kind, stopped, message)
            {
            }

            public bool Passed() { return passed; }
            public void SetVerdict(bool passed) { this.passed = passed; }
            public void SetMessage(string message) { this.message = message; }
            public void AssignDevice(DeviceLink device) { this.SetDevice(device); }
            public string Message() { return message; }

            public virtual string ToReport(int level) { return this.Format(level); }
            public virtual string Format(int level) { return "# " + ((C.ReportEntry.TestResult)this).TestName() + "\r\n" + (passed ? "Pass" : "Fail") + "\r\n"; }
            public virtual string GetFailureDetails() { return this.Describe(); }
            public virtual string Describe() { return this.GetLog(); }
            public virtual string GetLog() { return message; }
        }
    }
}
