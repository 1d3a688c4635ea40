/*
 * Chooses a parser type from the four-byte tag at a given offset in a byte array, creates it,
 * passes it the same data and offset, and returns null for unknown tags.
 */
using System;
using App.Merging;

namespace App.ParameterLinks
{
    internal abstract class ChunkParser : global::App.Merging.RecordBase
    {
        public ChunkParser(string tag, int value = 0) : base(tag, value) { }
        public abstract bool ReadBlock(global::Flash.FlashImage image, bool flag);
        public abstract bool Accepts(int value);
        public static ChunkParser FromData(byte[] data, int offset)
        {
            switch (FourCcConverter.A(BitConverter.ToUInt32(data, offset)))
            {
                case "FBIN":
                    global::K.BinaryChunk s = new global::K.BinaryChunk();
                    s.A(data, offset);
                    return s;
                case "FSUM":
                case "FCRC":
                    // Both checksum tags share one type, so the tag is passed to its constructor
                    // to tell them apart.
                    global::K.ChecksumChunk t = new global::K.ChecksumChunk(FourCcConverter.A(BitConverter.ToUInt32(data, offset)), 0u);
                    t.A(data, offset);
                    return t;
            }
            return null;
        }
    }
}
