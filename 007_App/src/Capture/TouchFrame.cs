/*
 * Holds the fields of one frame of sync, tip and ring readings and renders them as readable text.
 * The public fields are filled from outside, while the constructor only marks the frame invalid
 * and stores two private sizes. ToString chooses its output from Format: format 0 prints the sync
 * values and both tip series, then stops. Formats 1 and 2 print a labeled tip block. Any format
 * other than 0 then gets the ring block with tilt when the ring data is present.
 */
using System.Text;

namespace Capture {
    public class TouchFrame {
        public bool IsValid;

        public byte Status;

        public ushort SyncAmp;

        public ushort SyncBeacon;

        public ushort SyncPt;

        public ushort SyncHfBeacon;

        public ushort Flags;

        public ushort Value;

        public byte TipCsWindowStart;

        public ValueSeries TipCsValues;

        public byte TipCdWindowStart;

        public ValueSeries TipCdValues;

        public ushort Pressure;

        public bool HasAux;

        public bool HasRing;

        public byte Format;

        public byte Reserved1;

        public byte Reserved2;

        public byte Reserved3;

        public ValueSeries RingCsValues;

        public byte AuxA;

        public ValueSeries RingCdValues;

        public short TiltXRaw;

        public short TiltYRaw;

        public byte AuxC;

        public byte AuxB;

        public byte AuxD;

        public byte AuxE;

        private byte firstSize;

        private byte secondSize;

        /// <summary>
        /// Tilt is stored in hundredths: a raw 1234 gives 12.34, and -50 gives -0.5.
        /// </summary>
        public float TiltX() {
            return (float)TiltXRaw / 100f;
        }

        public float TiltY() {
            return (float)TiltYRaw / 100f;
        }

        /// <summary>
        /// IsValid starts false, and the constructor sets no other public field.
        /// </summary>
        public TouchFrame(byte firstSize, byte secondSize) {
            IsValid = false;
            this.firstSize = firstSize;
            this.secondSize = secondSize;
        }

        public override string ToString() {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Format = {0}", (object)Format);
            text.AppendLine();
            // Format 0 writes three sync values and both tip series without labels or window
            // starts, then returns early, so its ring data is never printed.
            if (Format == 0) {
                text.AppendFormat("SyncBeacon = {0}", (object)SyncBeacon);
                text.AppendLine();
                text.AppendFormat("SyncPT = {0}", (object)SyncPt);
                text.AppendLine();
                text.AppendFormat("SyncHFBeacon = {0}", (object)SyncHfBeacon);
                text.AppendLine();
                // Each series loop writes a comma after every value except the last, and a line
                // break after the last. When A() is 0, the loop writes nothing, not even the line
                // break.
                for (int i = 0; i < TipCsValues.A(); i++) {
                    text.Append(TipCsValues.A(i));
                    if (i != TipCsValues.A() - 1) {
                        text.Append(',');
                    } else {
                        text.AppendLine();
                    }
                }
                for (int j = 0; j < TipCdValues.A(); j++) {
                    text.Append(TipCdValues.A(j));
                    if (j != TipCdValues.A() - 1) {
                        text.Append(',');
                    } else {
                        text.AppendLine();
                    }
                }
                return text.ToString();
            }
            if (Format == 1 || Format == 2) {
                text.AppendFormat("SyncAmp = {0}", (object)SyncAmp);
                text.AppendLine();
                // Flags and Value print as four uppercase hex digits, so 10 prints as 000A.
                text.AppendFormat("Flags = {0:X4}", (object)Flags);
                text.AppendLine();
                text.AppendFormat("Value = {0:X4}", (object)Value);
                text.AppendLine();
                text.AppendFormat("Tip/CS window start = {0}", TipCsWindowStart);
                text.AppendLine();
                text.AppendLine("Tip/CS = ");
                for (int k = 0; k < TipCsValues.A(); k++) {
                    text.Append(TipCsValues.A(k));
                    if (k != TipCsValues.A() - 1) {
                        text.Append(',');
                    } else {
                        text.AppendLine();
                    }
                }
                text.AppendFormat("Tip/CD window start = {0}", TipCdWindowStart);
                text.AppendLine();
                text.AppendLine("Tip/CD = ");
                for (int l = 0; l < TipCdValues.A(); l++) {
                    text.Append(TipCdValues.A(l));
                    if (l != TipCdValues.A() - 1) {
                        text.Append(',');
                    } else {
                        text.AppendLine();
                    }
                }
                text.AppendFormat("Pressure = {0}", (object)Pressure);
                text.AppendLine();
            }
            // The ring block needs HasRing and both ring series to be non-null. A format other
            // than 0, 1 or 2 prints only the Format line plus, when present, this block.
            if (HasRing && RingCsValues != null && RingCdValues != null) {
                text.AppendLine("Ring/CS = ");
                for (int m = 0; m < RingCsValues.A(); m++) {
                    text.Append(RingCsValues.A(m));
                    if (m != RingCsValues.A() - 1) {
                        text.Append(',');
                    } else {
                        text.AppendLine();
                    }
                }
                text.AppendLine("Ring/CD = ");
                for (int n = 0; n < RingCdValues.A(); n++) {
                    text.Append(RingCdValues.A(n));
                    if (n != RingCdValues.A() - 1) {
                        text.Append(',');
                    } else {
                        text.AppendLine();
                    }
                }
                // The tilt lines print the scaled values from TiltX and TiltY, not the raw fields.
                text.AppendFormat("X Tilt = {0}", (object)TiltX());
                text.AppendLine();
                text.AppendFormat("Y Tilt = {0}", (object)TiltY());
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
