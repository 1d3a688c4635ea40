/*
 * Base for a device transfer channel. Subclasses implement the four block operations, and the
 * public helpers here turn whole-array or fixed-length requests into calls to them starting at
 * index 0. Endpoint addresses and the level byte are set by subclasses through protected setters,
 * while any caller can set the mode through SetMode. Every operation reports success as a Boolean,
 * and the helpers that return bytes turn failure into null.
 */
using System;
using ChipConfig;

namespace Device
{
    abstract class TransferChannel
    {
        #region [ Abstract Method ]

        public abstract Boolean ReadBlock(Array array, Int32 index, Int32 byteLength);

        public abstract Boolean WriteBlock(Array array, Int32 index, Int32 byteLength);

        public abstract Boolean VerifyBlock(Array array, Int32 index, Int32 byteLength);

        public abstract Boolean TransferBlock(Array senddata, Array receivedata, Int32 index, Int32 byteLength);

        #endregion

        #region [ Property ]

		private ReadWriteMode mode;
		/// <summary>
		/// Returns the value stored by SetMode.
		/// </summary>
		public ReadWriteMode GetLevel()
		{
			return this.mode;
		}
		public void SetMode(ReadWriteMode r)
		{
			this.mode = r;
		}


		private Byte level;
		/// <summary>
		/// Returns the byte stored by SetLevel.
		/// </summary>
		public Byte IsEnabled()
		{
			return this.level;
		}
		protected void SetLevel(Byte r)
		{
			this.level = r;
		}


		private Byte bulkOutEndpoint;
		/// <summary>
		/// Gets a bulk out endpoint address of the device.
		/// </summary>
		public Byte GetBulkOutEndpoint()
		{
			return this.bulkOutEndpoint;
		}
		protected void SetBulkOutEndpoint(Byte r)
		{
			this.bulkOutEndpoint = r;
		}


		private Byte interruptInEndpoint;
		/// <summary>
		/// Gets a interrupt in endpoint address of the device.
		/// </summary>
		public Byte GetInterruptInEndpoint()
		{
			return this.interruptInEndpoint;
		}
		protected void SetInterruptInEndpoint(Byte r)
		{
			this.interruptInEndpoint = r;
		}


		private Byte interruptOutEndpoint;
		/// <summary>
		/// Gets a interrupt out endpoint address of the device.
		/// </summary>
		public Byte GetInterruptOutEndpoint()
		{
			return this.interruptOutEndpoint;
		}
		protected void SetInterruptOutEndpoint(Byte r)
		{
			this.interruptOutEndpoint = r;
		}

        #endregion

        #region [ Public Method ]

        /// <summary>
        /// Buffer.ByteLength gives the array's size in bytes, so an Int32[4] asks ReadBlock for 16
        /// bytes. It throws ArgumentException for arrays whose elements are not primitive.
        /// </summary>
        public Boolean ReadAll(Array array)
        {
            return this.ReadBlock(array, 0, Buffer.ByteLength(array));
        }

        public Boolean WriteAll(Array array)
        {
            return this.WriteBlock(array, 0, Buffer.ByteLength(array));
        }

        /// <summary>
        /// Returns null on failure, so callers must check for it. This calls ReadBlock to fill the
        /// buffer.
        /// </summary>
        public Byte[] ReadBytes(Int32 byteLength)
        {
            Byte[] data = new Byte[byteLength];
            if (this.ReadBlock(data, 0, data.Length) == true)
            {
                return data;
            }
            return null;
        }
        
        public Boolean VerifyAll(Array array)
        {
            return this.VerifyBlock(array, 0, Buffer.ByteLength(array));
        }

        /// <summary>
        /// The byte count comes from receivedata only; the length of senddata is not passed to
        /// TransferBlock.
        /// </summary>
        public Boolean TransferAll(Array senddata, Array receivedata)
        {
            return this.TransferBlock(senddata, receivedata, 0, Buffer.ByteLength(receivedata));
        }

        /// <summary>
        /// Allocates the receive buffer itself, so byteLength sets how many bytes TransferBlock is
        /// asked for. Returns null when TransferAll fails.
        /// </summary>
        public Byte[] TransferBytes(Array senddata, Int32 byteLength)
        {
            Byte[] data = new Byte[byteLength];
            if (this.TransferAll(senddata, data) == true)
            {
                return data;
            }
            return null;
        }

        #endregion
    }
}
