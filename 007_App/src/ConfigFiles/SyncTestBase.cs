/*
 * Extends the inherited settings with one DiagnosticTag. The main constructor stores the tag after
 * the base takes the other three values, and the copy constructor copies the tag from its source.
 */
using Diagnostics;

namespace ConfigFiles
{
    abstract class SyncTestBase : C.CipherSettings
    {
        private DiagnosticTag eNrm_;
        public new DiagnosticTag GetStrategy()
        {
            return this.eNrm_;
        }
        protected new void SetStrategy(DiagnosticTag v)
        {
            this.eNrm_ = v;
        }
        public SyncTestBase(string m, bool o, bool c, DiagnosticTag n)
            : base(m, o, c)
        {
            SetStrategy(n);
        }

        public SyncTestBase(SyncTestBase t)
            :base(t)
        {
            SetStrategy(t.GetStrategy());
        }
    }
}
