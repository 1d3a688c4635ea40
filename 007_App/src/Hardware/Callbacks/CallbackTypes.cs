/*
 * Declares callback result and toggle codes and a delegate that takes a name and returns a bool.
 */
namespace Hardware.Callbacks
{
    internal enum ResultCode : int
    {
        Success = 0,
        Partial = 1,
        Failure = 2,
    }

    internal enum ToggleState : int
    {
        Disabled = 0,
        Enabled = 1,
    }

    public delegate bool NameMatchHandler(string name);
}
