/*
 * Adds a BusStatus value to the CipherSettings base; it is set at construction and carried over by
 * the copy constructor so copies keep the same status.
 */
using C;
using DeviceAccess;

namespace App.Monitor
{
    //==================================================================================================
    abstract class TestBase : CipherSettings
    {
		//================================================================================
		private BusStatus options;

		public BusStatus GetOptions() { return options; }
		protected void SetOptions(BusStatus value) { options = value; }

		//================================================================================
		public TestBase(string name, bool isTest, bool enabled, BusStatus value) : base(name, isTest, enabled) { SetOptions(value); }
		/// <summary>
		/// The base copy runs first, then the status is read from the source through its public
		/// getter.
		/// </summary>
		public TestBase(TestBase other) : base(other) { SetOptions(other.GetOptions()); }
    }
}
