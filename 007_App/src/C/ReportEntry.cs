using App.ParameterLinks;
using App.Merging;

namespace C
{
    /// <summary>One entry of the test sequence a config builds (a header, or a test that runs).</summary>
    internal abstract class ReportEntry
    {
        /// <summary>
        /// A test's result as the report reads it: TestName() the test's name, GetDevice() the
        /// device it ran on, the verdict, the kind of test and a message.
        /// </summary>
        internal abstract class TestResult : ReportEntry
        {
            private readonly string name;
            private Acquisition device;
            protected bool passed;
            private readonly TestKinds kind;
            protected readonly bool stopped;
            protected string message;

            protected TestResult(string name, DeviceLink device, bool passed, TestKinds kind, bool stopped, string message)
            {
                this.name = name;
                this.device = device as Acquisition;
                this.passed = passed;
                this.kind = kind;
                this.stopped = stopped;
                this.message = message;
            }

            public string TestName() { return name; }
            public Acquisition GetDevice() { return device; }
            protected void SetDevice(DeviceLink device) { this.device = device as Acquisition; }
            public TestKinds Kind() { return kind; }
        }
    }

    /// <summary>The first entry of a sequence, written before the tests' entries.</summary>
    internal class ReportHeader : ReportEntry
    {
    }

    /// <summary>What a test looks at: Image for image tests, General for channel and other tests.</summary>
    internal enum TestKinds
    {
        General,
        Image,
    }

    /// <summary>Marks a result that carries a captured image (each result names its image members itself).</summary>
    internal interface IImageResult
    {
    }
}
