/*
 * Base class for a byte-transfer channel. Subclasses supply the four abstract buffer methods, each
 * taking an offset and a byte count. The public wrappers always pass offset 0 and a count computed
 * with Buffer.ByteLength, so callers can hand over whole primitive arrays. Command bytes can be
 * set only by subclasses through the protected setters, while the transport can be set by anyone
 * through SetTransport.
 */
namespace ChipConfig {
    using App.Sync;
    using System;
    using System.Runtime.CompilerServices;

    internal abstract class TransferChannel {
        private v transport;
        private byte readCommand;
        private byte writeCommand;
        private byte eraseCommand;
        private byte resetCommand;

        protected TransferChannel() {
        }

        /// <summary>
        /// Buffer.ByteLength throws for a null array or for an array whose element type is not
        /// primitive, so Write only accepts arrays of primitive types.
        /// </summary>
        public bool Write(Array data) {
            return this.WriteBuffer(data, 0, Buffer.ByteLength(data));
        }

        /// <summary>
        /// Returns a new array of count bytes, or null when ReadBuffer reports failure, so callers
        /// must check for null instead of catching an exception.
        /// </summary>
        public byte[] ReadBytes(int count) {
            byte[] buffer1 = new byte[count];
            return (this.ReadBuffer(buffer1, 0, buffer1.Length) ? (buffer1) : (null));
        }

        /// <summary>
        /// The count comes from the input array, not the output array. For example, an 8-byte
        /// output with a 4-byte input passes a count of 4.
        /// </summary>
        public bool Exchange(Array output, Array input) {
            return this.ExchangeBuffer(output, input, 0, Buffer.ByteLength(input));
        }

        /// <summary>
        /// The count for the exchange comes from the new count-sized buffer, not from output.
        /// Returns null when the exchange fails.
        /// </summary>
        public byte[] ExchangeBytes(Array output, int count) {
            byte[] buffer1 = new byte[count];
            return (this.Exchange(output, buffer1) ? (buffer1) : (null));
        }

        [SpecialName]
        public v Transport() {
            return this.transport;
        }

        [SpecialName]
        public byte ReadCommand() {
            return this.readCommand;
        }

        [SpecialName]
        public byte WriteCommand() {
            return this.writeCommand;
        }

        [SpecialName]
        public byte EraseCommand() {
            return this.eraseCommand;
        }

        public bool Read(Array buffer) {
            return this.ReadBuffer(buffer, 0, Buffer.ByteLength(buffer));
        }

        [SpecialName]
        public byte ResetCommand() {
            return this.resetCommand;
        }

        public bool Send(Array data) {
            return this.SendBuffer(data, 0, Buffer.ByteLength(data));
        }

        /// <summary>
        /// Each implementation returns false to signal failure. The public wrappers pass that
        /// result through unchanged, or turn it into null for the byte-array helpers.
        /// </summary>
        public abstract bool WriteBuffer(Array buffer, int offset, int count);
        public abstract bool ReadBuffer(Array buffer, int offset, int count);
        public abstract bool SendBuffer(Array buffer, int offset, int count);
        public abstract bool ExchangeBuffer(Array output, Array input, int offset, int count);
        [SpecialName]
        public void SetTransport(v value) {
            this.transport = value;
        }

        [SpecialName]
        protected void SetReadCommand(byte value) {
            this.readCommand = value;
        }

        [SpecialName]
        protected void SetWriteCommand(byte value) {
            this.writeCommand = value;
        }

        [SpecialName]
        protected void SetEraseCommand(byte value) {
            this.eraseCommand = value;
        }

        [SpecialName]
        protected void SetResetCommand(byte value) {
            this.resetCommand = value;
        }
    }
}
