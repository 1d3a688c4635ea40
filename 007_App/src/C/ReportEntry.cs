namespace C
{
    /// <summary>One entry of the test sequence a config builds; its members come with the test items.</summary>
    internal abstract class ReportEntry
    {
    }
}
