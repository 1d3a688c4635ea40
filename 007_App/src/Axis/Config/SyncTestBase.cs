/*
 * Abstract settings base that adds one B.PenMode value to C.CipherSettings, exposed through
 * Info().
 */
namespace Axis.Config
{
    abstract class SyncTestBase : global::C.CipherSettings
    {
        private global::B.PenMode penMode;
        #region Property
        public global::B.PenMode Info() { return penMode; }
        protected void SetInfo(global::B.PenMode n) { penMode = n; }
        #endregion Property

        public SyncTestBase(string n, bool p, bool q, global::B.PenMode y)
            : base(n, p, q)
        {
            this.SetInfo(y);
        }

        public SyncTestBase(SyncTestBase n)
            : base(n)
        {
            // Takes the source's value, so copies keep the same mode.
            this.SetInfo(n.Info());
        }
    }
}
