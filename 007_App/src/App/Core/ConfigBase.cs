using System.Collections.Generic;
using System.Xml;
using App.Merging;
using C;

namespace App.Core
{
    /// <summary>
    /// A whole test sequence: every setting (Settings), split into the tests and the parameter
    /// sets, the panel model it is for, stored in an XML config document.
    /// </summary>
    internal abstract class ConfigBase
    {
        public string TpModel = "";
        protected List<CipherSettings> Settings = new List<CipherSettings>();
        protected List<CipherSettings> TestSettings = new List<CipherSettings>();
        protected List<CipherSettings> ParameterSettings = new List<CipherSettings>();

        public abstract ConfigBase CreateNew(DeviceLink link);

        /// <summary>A copy with its own (empty) setting lists, for the subclass to fill.</summary>
        public virtual ConfigBase Clone(DeviceLink link)
        {
            ConfigBase copy = (ConfigBase)this.MemberwiseClone();
            copy.Settings = new List<CipherSettings>();
            copy.TestSettings = new List<CipherSettings>();
            copy.ParameterSettings = new List<CipherSettings>();
            return copy;
        }

        public abstract void Save(XmlDocument doc);
        public abstract void Load(XmlDocument doc);
        public abstract List<ReportEntry> BuildReport();
    }
}
