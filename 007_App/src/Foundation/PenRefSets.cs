/*
 * Groups the four RefSetTable objects of one reference-set index (Beacon, PortType, Pressure,
 * HfBeacon) and hands each load, store, text and parse call to all four. The groups map to
 * firmware slots in a fixed order, A to D, so a load followed by a store keeps each table in its
 * own slot.
 */
namespace Foundation
{
    internal class PenRefSets
    {
        public RefSetTable Beacon;
        public RefSetTable PortType;
        public RefSetTable Pressure;
        public RefSetTable HfBeacon;

        public PenRefSets(int index)
        {
            Beacon = new RefSetTable(index, "Beacon");
            PortType = new RefSetTable(index, "PortType");
            Pressure = new RefSetTable(index, "Pressure");
            HfBeacon = new RefSetTable(index, "HfBeacon");
        }

        /// <summary>
        /// Loads the four tables from slots A–D. CopyTo writes them back in the same order.
        /// </summary>
        public void Apply(ref FirmwareSlots slots)
        {
            Beacon.Apply(ref slots.SlotA);
            PortType.Apply(ref slots.SlotB);
            Pressure.Apply(ref slots.SlotC);
            HfBeacon.Apply(ref slots.SlotD);
        }

        public void CopyTo(ref FirmwareSlots slots)
        {
            Beacon.CopyTo(ref slots.SlotA);
            PortType.CopyTo(ref slots.SlotB);
            Pressure.CopyTo(ref slots.SlotC);
            HfBeacon.CopyTo(ref slots.SlotD);
        }

        public string Describe()
        {
            return Beacon.Describe() + PortType.Describe() + Pressure.Describe() + HfBeacon.Describe();
        }

        /// <summary>
        /// Routes by the group name inside the key. A key that names none of the four groups
        /// returns false, which PenTable.FromFile reports as an invalid line.
        /// </summary>
        public bool Accepts(string key, string value)
        {
            if (key.Contains(".Beacon."))
            {
                return Beacon.Accepts(key, value);
            }
            if (key.Contains(".PortType."))
            {
                return PortType.Accepts(key, value);
            }
            if (key.Contains(".Pressure."))
            {
                return Pressure.Accepts(key, value);
            }
            return key.Contains(".HfBeacon.") && HfBeacon.Accepts(key, value);
        }
    }
}
