/*
 * Event payload carrying one DeviceConnection, set once in the constructor; the private setter
 * means handlers can read the connection but cannot replace it.
 */
using System;
using Control;

namespace App.FlashImage
{
    internal sealed class ItemEventArgs : EventArgs
    {
        private DeviceConnection payload;

        public DeviceConnection GetPayload()
        {
            return this.payload;
        }

        private void SetPayload(DeviceConnection value)
        {
            this.payload = value;
        }

        public ItemEventArgs(DeviceConnection payload)
        {
            this.SetPayload(payload);
        }
    }
}
