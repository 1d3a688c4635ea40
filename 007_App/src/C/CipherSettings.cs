using System.Xml;
using App.ParameterLinks;

namespace C
{
    /// <summary>
    /// Settings of one test of the sequence: its name, whether it is a test (else a parameter
    /// set) and whether it is enabled. LoadXml / SaveXml read and write the test's own XML through
    /// the reader / writer the subclass overrides (ReadXmlNode / WriteXmlElement, or ReadNode /
    /// WriteElement, or ReadXml / WriteXml); CreateReport builds the test that runs it
    /// (also overridden as CreateRunner or CreateTest).
    /// </summary>
    internal abstract class CipherSettings
    {
        /// <summary>
        /// Key and IV of the encrypted threshold maps (*.csvs). Their values are not in this tree:
        /// these are placeholders, so such maps do not decrypt here.
        /// </summary>
        public static readonly byte[] Key = new byte[24];
        public static readonly byte[] IV = new byte[8];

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
        public void SaveXml(XmlElement parent) { this.WriteXmlElement(parent); }

        public virtual void ReadXmlNode(XmlNode node) { this.ReadNode(node); }
        public virtual void ReadNode(XmlNode node) { this.ReadXml(node); }
        public virtual void ReadXml(XmlNode node) { }
        public virtual void WriteXmlElement(XmlElement parent) { this.WriteElement(parent); }
        public virtual void WriteElement(XmlElement parent) { this.WriteXml(parent); }
        public virtual void WriteXml(XmlElement parent) { }

        public virtual IMapView CreateReport() { return this.CreateRunner(); }
        public virtual IMapView CreateRunner() { return this.CreateTest(); }
        public virtual IMapView CreateTest() { return null; }
    }
}
