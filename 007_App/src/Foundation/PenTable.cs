/*
 * Holds a pen table of two reference sets and one tilt map, and converts it between a binary
 * PenTableRecord and a text file. FromRecord and ToRecord map set 0 to Slots[0], set 1 to Slots[1]
 * and the tilt map to Config. ToText writes the same layout that FromFile reads back.
 */
using System;
using System.IO;

namespace Foundation
{
    internal class PenTable
    {
        /// <summary>
        /// Exactly two sets, whose indexes match the RefSet0. and RefSet1. key prefixes in the text
        /// form.
        /// </summary>
        private PenRefSets[] refSets;
        private TiltMap tiltMap;

        private PenTable()
        {
            refSets = new PenRefSets[] { new PenRefSets(0), new PenRefSets(1) };
            tiltMap = new TiltMap();
        }

        public static PenTable FromRecord(PenTableRecord record)
        {
            PenTable table = new PenTable();
            table.refSets[0].Apply(ref record.Payload.Slots[0]);
            table.refSets[1].Apply(ref record.Payload.Slots[1]);
            table.tiltMap.Apply(ref record.Payload.Config);
            return table;
        }

        /// <summary>
        /// The first line must read "PenTable Format 1". Lines are then skipped through the first
        /// blank one, and reaching end of file first throws. Each later line is parsed as
        /// key,value.
        /// </summary>
        public static PenTable FromFile(string path)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                if (reader.ReadLine()?.Trim() != "PenTable Format 1")
                {
                    throw new Exception("Invalid Pen Table file header.");
                }
                string line;
                // The ToText output puts a blank line right after the header, so this loop
                // normally stops after one read.
                do
                {
                    line = reader.ReadLine();
                    if (line == null)
                    {
                        throw new Exception("Invalid Pen Table file format.");
                    }
                } while (!string.IsNullOrWhiteSpace(line));
                PenTable table = new PenTable();
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    // Lines without exactly one comma, and keys with any other prefix, are
                    // silently ignored. A recognized prefix with a key or value its table rejects
                    // throws instead.
                    string[] parts = line.Split(new char[] { ',' });
                    if (parts.Length == 2)
                    {
                        if (parts[0].StartsWith("RefSet0."))
                        {
                            if (!table.refSets[0].Accepts(parts[0], parts[1]))
                            {
                                throw new Exception("Invalid line: " + line);
                            }
                        }
                        else if (parts[0].StartsWith("RefSet1."))
                        {
                            if (!table.refSets[1].Accepts(parts[0], parts[1]))
                            {
                                throw new Exception("Invalid line: " + line);
                            }
                        }
                        else if (parts[0].StartsWith("TiltMap.") && !table.tiltMap.Accepts(parts[0], parts[1]))
                        {
                            throw new Exception("Invalid line: " + line);
                        }
                    }
                }
                return table;
            }
        }

        /// <summary>
        /// Writes into the record passed in rather than returning a new one.
        /// </summary>
        public void ToRecord(PenTableRecord record)
        {
            refSets[0].CopyTo(ref record.Payload.Slots[0]);
            refSets[1].CopyTo(ref record.Payload.Slots[1]);
            tiltMap.CopyTo(ref record.Payload.Config);
        }

        /// <summary>
        /// Emits the header, a blank line and then one name,value line per parameter, the layout
        /// FromFile expects.
        /// </summary>
        public string ToText()
        {
            return string.Concat("PenTable Format 1" + Environment.NewLine + Environment.NewLine, refSets[0].Describe(), refSets[1].Describe(), tiltMap.Describe());
        }
    }
}
