namespace Catalog
{
    /// <summary>
    /// The open-test configurations share RangeTestBase parsing. Each supplies only its name and
    /// builds its matching check.
    /// </summary>
    class CdOpenTest : Checks.RangeTestBase
    {
        public CdOpenTest()
            : base("CdOpenTest")
        {
        }

        public CdOpenTest(CdOpenTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CdOpenTest(this);
        }
    }

    class CsOpenTest : Checks.RangeTestBase
    {
        public CsOpenTest()
            : base("CsOpenTest")
        {
        }

        public CsOpenTest(CsOpenTest other)
            : base(other)
        {
        }

        public override App.ParameterLinks.IMapView CreateTest()
        {
            return new Checks.CsOpenTest(this);
        }
    }
}
