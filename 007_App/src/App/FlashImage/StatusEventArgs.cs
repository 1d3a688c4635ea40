/*
 * Event payload pairing a DeviceConnection with an active flag, both set once in the constructor
 * and readable only through the public getters.
 */
using System;
using Control;

namespace App.FlashImage
{
    internal sealed class StatusEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the constructor's isActive argument unchanged, since no other code path writes
        /// this field.
        /// </summary>
        private bool isActive;

        private DeviceConnection payload;

        public DeviceConnection GetPayload()
        {
            return this.payload;
        }

        private void SetPayload(DeviceConnection value)
        {
            this.payload = value;
        }

        public bool GetIsActive()
        {
            return this.isActive;
        }

        private void SetIsActive(bool value)
        {
            this.isActive = value;
        }

        public StatusEventArgs(DeviceConnection payload, bool isActive)
        {
            this.SetPayload(payload);
            this.SetIsActive(isActive);
        }
    }
}
