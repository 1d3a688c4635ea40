/*
 * Holds the list of channel presets whose images a dump step saves, and converts it to and from a
 * comma-separated XML value. Entries always come from App.Test.ChannelPresets, matched by their
 * Name(). The step creates a Checks.DumpImageTest runner from itself. The step is disabled unless
 * the constructor is told otherwise.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Inspection
{
    internal class DumpImageStep : App.Test.TestConfigBase
    {

        /// <summary>
        /// The list starts with the bus preset, so a step loaded without an ImageSource element
        /// still has one source.
        /// </summary>
        public DumpImageStep(bool enabled = false) : base("DumpImage", true, enabled, App.Sweep.MeasureFlag.RawData)
        {
            
            ImageSources.Add(App.Test.ChannelPresets.GetBusPreset());
        }


        public DumpImageStep(DumpImageStep source) : base(source)
        {
            CopySettings(source);
        }

        /// <summary>
        /// Entries are preset objects from ChannelPresets, not names; SaveXml reads their Name()
        /// when writing.
        /// </summary>
        public List<C.DumpTarget> ImageSources = new List<C.DumpTarget>();

        public void CopySettings(DumpImageStep source)
        {
         
            // Builds a new list, so adding or removing entries on the copy does not change the
            // source's list.
            ImageSources = new List<C.DumpTarget>(source.ImageSources);
        }
        public override void LoadXml(XmlNode node)
        {
            XmlNode child;

            if ((child = node.SelectSingleNode("Enable")) != null)
            {
                if (string.Compare(child.InnerText.Trim(), "true", true) == 0)
                {
                    SetEnabled(true);
                }
                else
                {
                    SetEnabled(false);
                }
            }
            // Each comma-separated name is trimmed and compared without regard to case against the
            // three preset names. Names that match none are skipped. A repeated name adds the
            // preset again.
            if ((child = node.SelectSingleNode("ImageSource")) != null)
            {
                List<C.DumpTarget> list = new List<C.DumpTarget>();
                foreach (string name in child.InnerText.Split(new char[] { ',' }))
                {
                    if (string.Compare(name.Trim(), App.Test.ChannelPresets.GetBusPreset().Name(), true) == 0)
                    {
                        list.Add(App.Test.ChannelPresets.GetBusPreset());
                    }
                    else if (string.Compare(name.Trim(), App.Test.ChannelPresets.GetBuuPreset().Name(), true) == 0)
                    {
                        list.Add(App.Test.ChannelPresets.GetBuuPreset());
                    }
                    else if (string.Compare(name.Trim(), App.Test.ChannelPresets.GetButPreset().Name(), true) == 0)
                    {
                        list.Add(App.Test.ChannelPresets.GetButPreset());
                    }
                }
                // If no name matched, such as for empty text, the existing list is kept rather
                // than being replaced by an empty one.
                if (list.Count > 0)
                {
                    ImageSources = list;
                }
            }
        }

        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Checks.DumpImageTest(this);
        }

        /// <summary>
        /// Writes one element named after the step, with Enable and ImageSource children.
        /// </summary>
        public override void SaveXml(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;

            XmlElement element;

            XmlElement root = doc.CreateElement(Name());
            parent.AppendChild(root);
            element = doc.CreateElement("Enable");
            element.InnerText = this.IsEnabled() ? "true" : "false";
            root.AppendChild(element);
            element = doc.CreateElement("ImageSource");
            // Joins preset names with a comma between them and no trailing separator, so two
            // sources give "first,second". An empty list gives empty text, which LoadXml ignores.
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < ImageSources.Count; i++)
            {
                builder.Append(ImageSources[i].Name());
                if (i + 1 < ImageSources.Count)
                {
                    builder.Append(',');
                }
            }
            element.InnerText = builder.ToString();
            root.AppendChild(element);
        }
    }
}
