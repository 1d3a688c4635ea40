/*
 * Holds the tilt map's X and Y parameters, mapped to a data block's Payload and Mirror arrays.
 * Apply loads them and CopyTo writes them back. Accepts requires an exact key, unlike the suffix
 * matching in RefSetTable.
 */
using System;
using Parameters;

namespace Foundation
{
    internal class TiltMap
    {
        public MapParameter XAxis = new MapParameter(0, 440);
        public MapParameter YAxis = new MapParameter(0, 440);

        public TiltMap()
        {
            XAxis.SetName("TiltMap.X");
            YAxis.SetName("TiltMap.Y");
        }

        public void Apply(ref FirmwareDataBlock block)
        {
            XAxis.Load(block.Payload);
            YAxis.Load(block.Mirror);
        }

        /// <summary>
        /// Buffer.BlockCopy throws ArgumentException if Payload or Mirror is shorter than the
        /// parameter's ByteLength().
        /// </summary>
        public void CopyTo(ref FirmwareDataBlock block)
        {
            Buffer.BlockCopy(XAxis.Values, 0, block.Payload, 0, XAxis.ByteLength());
            Buffer.BlockCopy(YAxis.Values, 0, block.Mirror, 0, YAxis.ByteLength());
        }

        public string Describe()
        {
            string text = XAxis.GetName() + "," + XAxis.ToString() + Environment.NewLine;
            text = text + YAxis.GetName() + "," + YAxis.ToString() + Environment.NewLine;
            return text;
        }

        public bool Accepts(string key, string value)
        {
            if (key == "TiltMap.X")
            {
                return XAxis.Parse(value);
            }
            return key == "TiltMap.Y" && YAxis.Parse(value);
        }
    }
}
