using System.Xml;
using App.ParameterLinks;

namespace C
{
    /// <summary>
    /// Settings of one test of the sequence: its name, whether it is a test (else a parameter
    /// set) and whether it is enabled. LoadXml / SaveXml read and write the test's own XML through
    /// the reader / writer the subclass overrides (ReadXmlNode / ReadXmlElement, or ReadNode /
    /// ReadElement, or A(XmlNode) / A(XmlElement)); CreateReport builds the test that runs it
    /// (also overridden as CreateRunner or A()).
    /// </summary>
    internal abstract class CipherSettings
    {
        /// <summary>
        /// Key and IV of the encrypted threshold maps (*.csvs). Their values are not in this tree:
        /// these are placeholders, so such maps do not decrypt here.
        /// </summary>
        public static readonly byte[] csl = new byte[24];
        public static readonly byte[] csm = new byte[8];

        private string name;
        private readonly bool isTest;
        private bool enabled;

        protected CipherSettings(string name, bool isTest, bool enabled)
        {
            this.name = name;
            this.isTest = isTest;
            this.enabled = enabled;
        }

        protected CipherSettings(CipherSettings other)
            : this(other.name, other.isTest, other.enabled)
        {
        }

        public string GetName() { return name; }
        public void SetName(string value) { name = value; }
        public bool IsTest() { return isTest; }
        public bool IsEnabled() { return enabled; }
        public void SetEnabled(bool value) { enabled = value; }

        public void LoadXml(XmlNode node) { this.ReadXmlNode(node); }
        public void SaveXml(XmlElement parent) { this.ReadXmlElement(parent); }

        public virtual void ReadXmlNode(XmlNode node) { this.ReadNode(node); }
        public virtual void ReadNode(XmlNode node) { this.A(node); }
        public virtual void A(XmlNode node) { }
        public virtual void ReadXmlElement(XmlElement parent) { this.ReadElement(parent); }
        public virtual void ReadElement(XmlElement parent) { this.A(parent); }
        public virtual void A(XmlElement parent) { }

        public virtual IMapView CreateReport() { return this.CreateRunner(); }
        public virtual IMapView CreateRunner() { return this.A(); }
        public virtual IMapView A() { return null; }
    }
}
