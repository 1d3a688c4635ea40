/*
 * Adds an ErrorCode value to the name, enabled and required flags passed to the CryptoKeys base;
 * both constructors store it through SetDefinition, the copy constructor taking the other
 * instance's value.
 */
namespace CheckFramework
{
	internal abstract class CheckBase : global::Capture.CryptoKeys
	{
		private global::Hardware.Layouts.ErrorCode definition;

		public global::Hardware.Layouts.ErrorCode GetDefinition()
		{
			return definition;
		}

		protected void SetDefinition(global::Hardware.Layouts.ErrorCode value)
		{
			definition = value;
		}

		public CheckBase(string name, bool enabled, bool required, global::Hardware.Layouts.ErrorCode value)
			: base(name, enabled, required)
		{
			SetDefinition(value);
		}

		public CheckBase(CheckBase other)
			: base(other)
		{
			SetDefinition(other.GetDefinition());
		}
	}
}
