using System.Reflection;

namespace WV0038
{
    /// <summary>
    /// Excluded from renaming so its property names stay stable when saved or loaded by name.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PenScanSet
    {
        /// <summary>
        /// 扫描Set0
        /// </summary>
        public bool Set0 { set; get; }
        /// <summary>
        /// 扫描Set1
        /// </summary>
        public bool Set1 { set; get; }

        public bool All { set; get; }

        public PenScanSet()
        { }

        public PenScanSet(bool set0, bool set1, bool all)
        {
            this.Set0 = set0;
            this.Set1 = set1;
            this.All = all;
        }
    }
}
