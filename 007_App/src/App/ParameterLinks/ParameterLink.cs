using System;
using System.Xml;
using App.Merging;

namespace App.ParameterLinks
{
    /// <summary>
    /// Forwards value operations to Wrapped. While Wrapped is null, calls return false, an empty
    /// string, "broken link" or int.MinValue instead of throwing.
    /// </summary>
    class ParameterLink : Parameter
    {
        ///<summary>Path to link target</summary>
        public string TargetName { get { return targetName; } private set { targetName = value; } }
        private string targetName;

        ///<summary>Link target parameter</summary>
        public Parameter Wrapped { get { return wrapped; } set { wrapped = value; } }
        private Parameter wrapped;

        ///<summary>Enable or disable link</summary>
        public override bool IsEnabled
        {
            // An unresolved link reads as disabled, and setting the value does nothing.
            get { return this.Wrapped?.IsEnabled ?? false; }
            set { if (this.Wrapped != null) this.Wrapped.IsEnabled = value; }
        }

        ///<summary>Creates an empty parameter link</summary>
        public ParameterLink() { }

        ///<summary>Clone constructor</summary>
        ///<param name="p">The source parameter</param>
        public ParameterLink(ParameterLink p) : base(p)
        {
            //Copy members
            this.TargetName = p.TargetName;
            // A clone keeps the target name but not the resolved parameter, so it must be linked
            // again before it forwards anything.
            this.Wrapped = null;
        }

        ///<summary>Clone</summary>
        ///<returns>The clone</returns>
        public override Parameter Clone()
        {
            return new ParameterLink(this);
        }

        ///<summary>Load data from a formatted text string</summary>
        ///<param name="p">The source string</param>
        ///<returns>Success or failure</returns>
        public override bool TrySetValue(string p) { return this.Wrapped?.TrySetValue(p) ?? false; }

        ///<summary>Load data from a byte array</summary>
        ///<param name="p">The source byte array</param>
        ///<returns>Success or failure</returns>
        public override bool LoadData(byte[] p) { return this.Wrapped?.LoadData(p) ?? false; }

        ///<summary>Format data as a string</summary>
        ///<param name="p">The data format</param>
        ///<returns>The formatted string</returns>
        public override string ResolveText(string p) { return this.Wrapped?.ResolveText(p) ?? string.Empty; }

        ///<summary>Loads data from a byte array</summary>
        ///<param name="p">The source byte array</param>
        ///<param name="q">The starting array index</param>
        ///<returns>Success or failure</returns>
        public override bool LoadData(byte[] p, int q)
        {
            // Only the single-argument LoadData is forwarded; loading at an offset is refused.
            throw new NotSupportedException("Cannot load data to a parameter link.");
        }

        ///<summary>Saves data to a byte array</summary>
        ///<param name="p">The destination array</param>
        ///<param name="q">The starting array index</param>
        ///<returns>Success or failure</returns>
        public override bool SaveData(byte[] p, int q)
        {
            throw new NotSupportedException("Cannot save data from a parameter link.");
        }

        ///<summary>Compare data</summary>
        ///<param name="p">The reference parameter</param>
        ///<returns>The relative order of compared parameters</returns>
        public override int CompareWith(Parameter p) { return this.Wrapped?.CompareWith(p) ?? int.MinValue; }

        ///<summary>Description of the link target</summary>
        public override string GetDescription() { return this.Wrapped?.GetDescription() ?? "broken link"; }

        ///<summary>Copy respective member values from an XML node</summary>
        ///<param name="p">The XML node</param>
        public override void ImportXml(System.Xml.XmlNode p)
        {
            throw new NotSupportedException("Cannot import a parameter link from a parameter XML node.");
        }

        ///<summary>Format data as string</summary>
        ///<returns>The formatted string</returns>
        public override string ToString() { return this.Wrapped?.ToString() ?? "broken link"; }

        ///<summary>Load data from a formatted text string</summary>
        ///<param name="p">The source string</param>
        protected override void ParseName(string p)
        {
            // Only the first "l:" splits the text. For "Speed l: Pen.Rate" the base receives
            // "Speed " untrimmed, and TargetName becomes "Pen.Rate". Without a marker, TargetName
            // keeps its previous value.
            int q = p.IndexOf("l:"); //Search for link target marker
            if (q >= 0)
            {
                base.ParseName(p.Substring(0, q)); //Load parameter data
                // Any later "l:" stays part of the target name.
                this.TargetName = p.Substring(q + "l:".Length).Trim(); //Load connection
            }
            else base.ParseName(p);
        }

        ///<summary>Export to parameter XML element</summary>
        ///<param name="p">The XML document</param>
        ///<returns>The parameter XML element</returns>
        public override System.Xml.XmlElement ExportXml(XmlDocument p)
        {
            // Links are written with ToXml as a separate ParameterLink element, not as parameter
            // elements.
            throw new NotSupportedException("Cannot export a parameter link to parameter XML element.");
        }

        ///<summary>Export to parameter link XML element</summary>
        ///<param name="p">The XML document</param>
        ///<returns>The link XML element</returns>
        public XmlElement ToXml(XmlDocument p)
        {
            XmlElement q;
            XmlElement r = p.CreateElement("ParameterLink");

            q = p.CreateElement("Name"); //Alias
            q.InnerText = this.Name;
            r.AppendChild(q);

            q = p.CreateElement("Target"); //Path to target
            q.InnerText = this.TargetName;
            r.AppendChild(q);

            q = p.CreateElement("Data"); //Target value
            // Holds the wrapped parameter's text, or "broken link" while unresolved.
            q.InnerText = ToString();
            r.AppendChild(q);

            return r;
        }

        ///<summary>Import from parameter link XML node</summary>
        ///<param name="p">The XML element</param>
        ///<returns>The parameter link</returns>
        public static ParameterLink FromXml(XmlNode p)
        {
            ParameterLink t = new ParameterLink();
            XmlNode q;
            XmlNode r;
            XmlNode s;

            // All three child elements are required; a missing Name, Target or Data throws.
            if ((q = p.SelectSingleNode("Name")) == null) throw new Exception("Name undefined");
            t.Name = q.InnerText;

            if ((r = p.SelectSingleNode("Target")) == null) throw new Exception("Target undefined");
            t.TargetName = r.InnerText;

            if ((s = p.SelectSingleNode("Data")) == null) throw new Exception("Data undefined");
            t.TrySetValue(s.InnerText);

            return t;
        }
    }
}
