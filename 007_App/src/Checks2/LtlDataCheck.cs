/*
 * Configures a line-to-line data check whose integer variant is fixed at construction and passed
 * to the LineToLineCheck worker job. Variant 0 or 1 passes a() plus CS or CD to A. The diff
 * settings are preset here and are otherwise copied or loaded by DiffCheckBase.
 */
using DiagnosticTests;
namespace Checks2
{
    class LtlDataCheck : DiffCheckBase
    {
        public int Variant;
        //Default Constructor

        public LtlDataCheck(int variant) : base("LTLDataCheck", true)
        {
            this.Variant = variant;
            // A variant other than 0 or 1 skips both branches, but it is still stored and passed
            // to the worker job.
            if (variant == 0)
            {
                A(a() + "CS");
            }
            else if (variant == 1)
            { 
                A(a() + "CD");
            }
            Diff = 10;
            NumFrames = 4;
            CheckNeighbor = false;
            IgnoreStart = 1;
            IgnoreEnd = 1;
        }

        //Copy Constructor

        public LtlDataCheck(LtlDataCheck source, int variant)
            : base(source)
        {
            this.Diff = source.Diff;
            this.NumFrames = source.NumFrames;
            this.CheckNeighbor = source.CheckNeighbor;
            this.IgnoreStart = source.IgnoreStart;
            this.IgnoreEnd = source.IgnoreEnd;
            this.Variant = variant;
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new LineToLineCheck(this, Variant);
        }
    }
}
