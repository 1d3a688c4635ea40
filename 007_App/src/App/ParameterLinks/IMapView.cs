using App.Merging;
using ConfigFiles;

namespace App.ParameterLinks
{
    /// <summary>
    /// One test of the sequence: A() is its name; the test runs on a device through Execute (or
    /// Evaluate, the name some tests give it) and returns its outcome.
    /// </summary>
    internal abstract class IMapView : C.ReportEntry
    {
        private readonly string name;

        protected IMapView(string name)
        {
            this.name = name;
        }

        public string A()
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
        /// The outcome of one run: c() the verdict (A(bool) changes it), e() the message (A(string)
        /// sets it); the report text at a level of detail (ToReport / Format) and the failure
        /// details (GetFailureDetails / Describe / GetLog, by the name each test gives them).
        /// </summary>
        internal abstract class TestOutcome : C.ReportEntry.TestResult
        {
            protected TestOutcome(string name, DeviceLink device, bool passed, C.TestKinds kind, bool stopped, string message)
                : base(name, device, passed, kind, stopped, message)
            {
            }

            public new bool c() { return passed; }
            public void A(bool passed) { this.passed = passed; }
            public void A(string message) { this.message = message; }
            public void A(DeviceLink device) { this.SetDevice(device); }
            public string e() { return message; }

            public virtual string ToReport(int level) { return this.Format(level); }
            public virtual string Format(int level) { return "# " + ((C.ReportEntry.TestResult)this).c() + "\r\n" + (passed ? "Pass" : "Fail") + "\r\n"; }
            public virtual string GetFailureDetails() { return this.Describe(); }
            public virtual string Describe() { return this.GetLog(); }
            public virtual string GetLog() { return message; }
        }
    }
}
