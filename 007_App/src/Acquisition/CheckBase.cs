/*
 * Adds to CryptoKeys a SyncSettings object, set by each constructor; the copy constructor takes
 * the other instance's object.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

using Capture;
using App.Sync;

namespace Acquisition
{
    abstract class CheckBase : CryptoKeys
    {
        private SyncSettings settings;

        public SyncSettings Settings() { return this.settings; }
        /// <summary>
        /// SetSettings is protected, so only subclasses can replace the object after construction.
        /// </summary>
        protected void SetSettings(SyncSettings value) { this.settings = value; }

        public CheckBase(string name, bool enabled, bool visible, SyncSettings value) : base(name, enabled, visible) { this.SetSettings(value); }
        public CheckBase(CheckBase other) : base(other) { this.SetSettings(other.Settings()); }
    }
}
