/*
 * Wraps a packet file on top of PacketBase, in one of two modes. The byte[] constructor parses the
 * file into a list of PacketEntry blocks, while the other constructor builds new raw bytes through
 * the inherited A. Only one of Blocks and RawData is set, depending on which constructor ran. The
 * class also supplies the PacketBase overrides for header validation, header-word building and the
 * default tag.
 */
namespace DeviceAccess {
    using Control;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using CheckFramework;
    using Hardware.Layouts;

    /// <summary>
    /// blocks is set only by the parsing constructor and rawData only by the building constructor,
    /// so the other one stays null.
    /// </summary>
    internal class WifFile : PacketBase {
        protected List<PacketEntry> blocks;
        protected byte[] rawData;

        /// <summary>
        /// blocks is null when parsing fails, because ParseBlocks returns null on any exception.
        /// </summary>
        public WifFile(byte[] data, kl parameterFile = null) {
            this.blocks = this.ParseBlocks(data, parameterFile);
        }

        /// <summary>
        /// TryRegenerate works only on instances created by this constructor, because it needs
        /// rawData.
        /// </summary>
        public WifFile(uint value1, uint value2, uint value3, ChannelAddress firstAddress, ChannelAddress secondAddress, uint option1 = 0, uint option2 = 0, uint option3 = 0) {
            this.rawData = this.A(value1, value2, value3, firstAddress, secondAddress, option1, option2, option3);
        }

        [SpecialName]
        public byte[] RawData() {
            return this.rawData;
        }

        [SpecialName]
        public List<PacketEntry> Blocks() {
            return this.blocks;
        }

        /// <summary>
        /// The layout is a kc-sized record, then a b-sized header, then a sequence of sections.
        /// Each section is a B-sized header followed by cwd.a bytes of payload. offset always
        /// advances by exactly the bytes copied.
        /// </summary>
        internal List<PacketEntry> ParseBlocks(byte[] wifData, kl parameterFile = null) {
            List<PacketEntry> list = new List<PacketEntry>();
            PacketEntry item;
            b wifHeader;
            int offset = 0;
            int wifCursor = 0;
            try {
                byte[] buffer1 = new byte[Marshal.SizeOf(typeof(kc))];
                Array.Copy(wifData, 0, buffer1, 0, buffer1.Length);
                offset += buffer1.Length;
                // The result is discarded. The call only consumes the leading kc-sized record.
                a<kc>(buffer1);
                byte[] buffer2 = new byte[Marshal.SizeOf(typeof(b))];
                Array.Copy(wifData, offset, buffer2, 0, buffer2.Length);
                offset += buffer2.Length;
                wifHeader = a<b>(buffer2);
                // The part-number check runs only when a parameter file is supplied and the
                // header's c value is nonzero. Otherwise any file passes this stage.
                if ((parameterFile != null) && (wifHeader.c != 0)) {
                    ushort num3 = Capture.i.a(0, parameterFile.al().axe, 0, parameterFile.al().axe.Length);
                    uint num1 = 0;
                    if (num3 != wifHeader.c) {
                        throw new Exception("Not a correct wif file(PartNum)");
                    }
                    // num1 is fixed at 0, so this check passes only when wifHeader.D is 0.
                    if (num1 != wifHeader.D) {
                        throw new Exception("Not a correct wif file(PartNumExt)");
                    }
                }
                // The cursor is incremented to 1 before the first test, so the loop runs B − 1
                // times. For example, B = 4 reads 3 sections, and B of 0 or 1 reads none.
                for (wifCursor++; wifCursor < wifHeader.B; ) {
                    byte[] buffer3 = new byte[Marshal.SizeOf(typeof(B))];
                    Array.Copy(wifData, offset, buffer3, 0, buffer3.Length);
                    offset += buffer3.Length;
                    var wifSecHeader = a<B>(buffer3);
                    // A payload length that runs past the end of wifData makes Array.Copy throw.
                    // The catch block then turns that into a null result.
                    byte[] buffer4 = new byte[wifSecHeader.cwd.a];
                    Array.Copy(wifData, offset, buffer4, 0, buffer4.Length);
                    offset += buffer4.Length;
                    wifCursor++;
                    // Sections with any other tag are skipped. Their bytes have already been
                    // consumed, so parsing continues correctly with the next section.
                    switch (wifSecHeader.A) {
                        case 0x52575246:
                            // Only this tag has its header checked and stored in cwb. The three
                            // tags below are added without any check.
                            if (!IsValidHeader(wifSecHeader.cwd)) {
                                throw new Exception("Not a correct wif file");
                            }
                            this.cwb = new PacketHeader();
                            this.cwb = wifSecHeader.cwd;
                            item = new PacketEntry(buffer4, wifSecHeader.cwd.A);
                            list.Add(item);
                            break;

                        case 0x47464E43:
                        case 0x45585442:
                        case 0x52435659:
                            item = new PacketEntry(buffer4, wifSecHeader.cwd.A);
                            list.Add(item);
                            break;
                    }
                }
            }
            catch {
                // Every failure, including the part-number exceptions thrown above, ends here, so
                // callers only see null and never the exception text.
                return null;
            }
            return list;
        }

        /// <summary>
        /// Returns false when there is no rawData or when the inherited A returns null. In the null
        /// case, rawData is left null, so later calls also fail.
        /// </summary>
        public bool TryRegenerate(uint value1, uint value2, ChannelAddress address, uint value3, PacketSettings settings) {
            if (this.rawData != null) {
                this.rawData = this.A(this.rawData, value1, value2, address, value3, settings);
                if (this.rawData != null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The four decimal constants are the same numbers as the WifSignature values. Any other b
        /// passes only when its top four bits are 0x4. Either way, the top byte of C must then be 0
        /// or 0x31, so 0x31001234 passes and 0x32000000 fails.
        /// </summary>
        internal override bool IsValidHeader(PacketHeader header) {
            uint actAttr = header.b & 0xff000000;
            if ((header.b != 943011640) && (header.b != 808859448) && (header.b != 825636664) && (header.b != 1498825554) && ((actAttr & 0xf0000000) != 0x40000000)) {
                return false;
            }
            switch ((header.C & 0xff000000)) {
                case 0:
                case 0x31000000:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the low 16 bits of low and the low 8 bits of high, shifted into bits 16 to 23,
        /// under a fixed top byte of 0x31. For example, low 0x12345 and high 0x1AB give 0x31AB2345.
        /// The 0x31 top byte is one of the two that IsValidHeader accepts for C.
        /// </summary>
        internal override uint BuildHeaderWord(uint low, uint high) {
            return 0x31000000u | (low & 0xffffu) | ((high << 0x10) & 0xff0000u);
        }

        internal override uint GetDefaultTag() {
            return 0;
        }

        /// <summary>
        /// Each value equals one of the decimal constants compared against header.b in
        /// IsValidHeader.
        /// </summary>
        internal enum WifSignature : uint {
            SignatureOne = 0x38353738,
            SignatureTwo = 0x30363738,
            SignatureThree = 0x31363738,
            SignatureFour = 0x59564352
        }
    }
}
