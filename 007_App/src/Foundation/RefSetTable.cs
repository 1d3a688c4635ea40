/*
 * Holds four table parameters (tip and ring, CD and CS) for one group of one reference set. It
 * maps them to the Primary, Backup, Tertiary and Spare arrays of a firmware channel table. Apply
 * loads them from those arrays and CopyTo writes them back in the same order.
 */
using System;
using Parameters;

namespace Foundation
{
    internal class RefSetTable
    {
        public TableParameter TipCd;
        public TableParameter TipCs;
        public TableParameter RingCd;
        public TableParameter RingCs;

        /// <summary>
        /// Names follow RefSet{index}.{group}.{field}. For example, index 1 and group Pressure give
        /// RefSet1.Pressure.RING_CS. PenRefSets routes such a key by its group and Accepts below
        /// routes it by its suffix.
        /// </summary>
        public RefSetTable(int index, string group)
        {
            TipCd = new TableParameter(0, 30);
            TipCs = new TableParameter(0, 30);
            RingCd = new TableParameter(0, 30);
            RingCs = new TableParameter(0, 30);
            TipCd.SetName(string.Format("RefSet{0}.{1}.TIP_CD", index, group));
            TipCs.SetName(string.Format("RefSet{0}.{1}.TIP_CS", index, group));
            RingCd.SetName(string.Format("RefSet{0}.{1}.RING_CD", index, group));
            RingCs.SetName(string.Format("RefSet{0}.{1}.RING_CS", index, group));
        }

        public void Apply(ref FirmwareChannelTable table)
        {
            TipCd.Load(table.Primary);
            TipCs.Load(table.Backup);
            RingCd.Load(table.Tertiary);
            RingCs.Load(table.Spare);
        }

        /// <summary>
        /// Each copy moves ByteLength() bytes. Buffer.BlockCopy throws ArgumentException if a
        /// destination array is shorter.
        /// </summary>
        public void CopyTo(ref FirmwareChannelTable table)
        {
            Buffer.BlockCopy(TipCd.Values, 0, table.Primary, 0, TipCd.ByteLength());
            Buffer.BlockCopy(TipCs.Values, 0, table.Backup, 0, TipCs.ByteLength());
            Buffer.BlockCopy(RingCd.Values, 0, table.Tertiary, 0, RingCd.ByteLength());
            Buffer.BlockCopy(RingCs.Values, 0, table.Spare, 0, RingCs.ByteLength());
        }

        /// <summary>
        /// Writes name,value lines that PenTable.FromFile splits on the comma.
        /// </summary>
        public string Describe()
        {
            string text = TipCd.GetName() + "," + TipCd.ToString() + Environment.NewLine;
            text = text + TipCs.GetName() + "," + TipCs.ToString() + Environment.NewLine;
            text = text + RingCd.GetName() + "," + RingCd.ToString() + Environment.NewLine;
            text = text + RingCs.GetName() + "," + RingCs.ToString() + Environment.NewLine;
            return text;
        }

        /// <summary>
        /// Matches by key suffix and returns the parameter's own parse result. Any other suffix
        /// returns false.
        /// </summary>
        public bool Accepts(string key, string value)
        {
            if (key.EndsWith(".TIP_CD"))
            {
                return TipCd.Parse(value);
            }
            if (key.EndsWith(".TIP_CS"))
            {
                return TipCs.Parse(value);
            }
            if (key.EndsWith(".RING_CD"))
            {
                return RingCd.Parse(value);
            }
            return key.EndsWith(".RING_CS") && RingCs.Parse(value);
        }
    }
}
