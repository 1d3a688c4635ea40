/*
 * A ReaderAdapter under its own type name; it adds no members.
 */
namespace DataChecks
{
    internal class SecondaryReader : global::Adapters.ReaderAdapter
    {
    }
}
