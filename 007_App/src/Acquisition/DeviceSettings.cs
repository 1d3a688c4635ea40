/*
 * Wraps one configuration block and exposes seven of its nodes as typed properties; the base store
 * is given a fixed tag string by the constructor. Load reads a 16-byte BlockHeader from the front
 * of the byte array and copies its tag into the store. It then parses the rest from offset 16, and
 * only if parsing succeeds does it call ApplyFlags to look up the nodes by name and cache them in
 * the handle properties. The int and bool properties read and write through those cached handles.
 * Until a successful Load or a direct ApplyFlags call, they read as 0 or false and ignore writes.
 * Serialize goes the other way, putting a fresh header with a CRC16 over the payload in front of
 * the store's payload.
 */
using App.Sync;
using Capture;
using CheckFramework;
using Control;

namespace Acquisition
{
    class DeviceSettings : ConfigStore
    {
        /// <summary>
        /// Cached node for LOG_Y1, null until ApplyFlags finds it; like the other handles, only
        /// this class can assign it while subclasses can read it.
        /// </summary>
        protected ConfigNode LogY1Handle { get; private set; }

        protected ConfigNode LogYNHandle { get; private set; }

        protected ConfigNode LogX1Handle { get; private set; }

        protected ConfigNode LogXNHandle { get; private set; }

        public int LogY1
        {
            // A missing node reads as 0. The node's long value is cast to int, which by default is
            // unchecked, so values outside the int range wrap rather than throw (0x1_0000_0001
            // reads as 1).
            get { return (int)((this.LogY1Handle != null) ? this.LogY1Handle.GetValue() : 0L); }
            set
            {
                // A write to a node that was not found is dropped without any signal to the
                // caller.
                if (this.LogY1Handle != null)
                    this.LogY1Handle.SetValue((long)value);
            }
        }

        public int LogYN
        {
            get { return (int)((this.LogYNHandle != null) ? this.LogYNHandle.GetValue() : 0L); }
            set
            {
                if (this.LogYNHandle != null)
                    this.LogYNHandle.SetValue((long)value);
            }
        }

        public int LogX1
        {
            get { return (int)((this.LogX1Handle != null) ? this.LogX1Handle.GetValue() : 0L); }
            set
            {
                if (this.LogX1Handle != null)
                    this.LogX1Handle.SetValue((long)value);
            }
        }

        public int LogXN
        {
            get { return (int)((this.LogXNHandle != null) ? this.LogXNHandle.GetValue() : 0L); }
            set
            {
                if (this.LogXNHandle != null)
                    this.LogXNHandle.SetValue((long)value);
            }
        }

        /// <summary>
        /// The orientation handles follow the same rule as the Log handles: null until ApplyFlags
        /// finds the node by name.
        /// </summary>
        protected ConfigNode OutSwapXYHandle { get; private set; }

        protected ConfigNode OutFlipXHandle { get; private set; }

        protected ConfigNode OutFlipYHandle { get; private set; }

        public bool OutSwapXY
        {
            // Any nonzero stored value reads as true; a missing node reads as false.
            get { return (((this.OutSwapXYHandle != null) ? this.OutSwapXYHandle.GetValue() : 0L) != 0L); }
            set
            {
                // True is stored as exactly 1 and false as 0.
                if (this.OutSwapXYHandle != null)
                    this.OutSwapXYHandle.SetValue((long)((!value) ? 0 : 1));
            }
        }

        public bool OutFlipX
        {
            get { return (((this.OutFlipXHandle != null) ? this.OutFlipXHandle.GetValue() : 0L) != 0L); }
            set
            {
                if (this.OutFlipXHandle != null)
                    this.OutFlipXHandle.SetValue((long)((!value) ? 0 : 1));
            }
        }

        public bool OutFlipY
        {
            get { return (((this.OutFlipYHandle != null) ? this.OutFlipYHandle.GetValue() : 0L) != 0L); }
            set
            {
                if (this.OutFlipYHandle != null)
                    this.OutFlipYHandle.SetValue((long)((!value) ? 0 : 1));
            }
        }

        /// <summary>
        /// Version and index default to 0 and are passed to the base store together with the fixed
        /// tag string.
        /// </summary>
        public DeviceSettings(uint version = 0u, int index = 0)
            : base("0038", version, index)
        {
        }

        public override ConfigStore Clone()
        {
            // Returns a new instance built with the default version and index; no parsed data or
            // handles of this instance are carried over, so its properties read 0 or false until
            // it is loaded.
            return new DeviceSettings();
        }

        public override bool Load(byte[] data)
        {
            // The header is read from offset 0 and takes the first 0x10 bytes, which is why
            // parsing starts at 0x10. The tag is stored even when the parse that follows fails.
            BlockHeader header;
            header = new BlockHeader(data, 0);
            base.SetTag((uint)header.GetTag());
            if (this.Parse(data, 0x10))
            {
                // Handles are looked up only after a successful parse, so they refer to the
                // freshly parsed nodes.
                this.ApplyFlags();
                return true;
            }
            return false;
        }

        public override byte[] Serialize(uint version)
        {
            BlockHeader header;
            byte[] payload;
            ushort checksum;
            // The header carries the store's tag, the requested version and a zero third argument.
            header = new BlockHeader((uint)base.GetTag(), version, 0u);
            payload = base.GetPayload();
            header.ResetChecksum();
            // The CRC16 covers the payload only and is seeded from the header. It is stored back
            // into the header before ToBytes, so the bytes emitted below contain it.
            checksum = Crc16.Compute(header.GetChecksumSeed(), payload, 0, payload.Length);
            header.SetChecksum(checksum);
            byte[] result;
            // Output is the 16-byte header followed by the payload, the same layout Load expects;
            // a 40-byte payload gives 56 bytes.
            result = new byte[0x10 + payload.Length];
            System.Buffer.BlockCopy(header.ToBytes(), 0, result, 0, 0x10);
            System.Buffer.BlockCopy(payload, 0, result, 0x10, payload.Length);
            return result;
        }

        public void ApplyFlags()
        {
            // Each node is looked up by exact name. A name that is not found, or a node that is
            // not a ConfigNode, leaves its handle null through the as cast, and the properties
            // then treat it as absent.
            this.LogX1Handle = this.FindNode("LOG_X1", false) as ConfigNode;
            this.LogXNHandle = this.FindNode("LOG_XN", false) as ConfigNode;
            this.LogY1Handle = this.FindNode("LOG_Y1", false) as ConfigNode;
            this.LogYNHandle = this.FindNode("LOG_YN", false) as ConfigNode;
            this.OutSwapXYHandle = this.FindNode("OUT_SWAP_XY", false) as ConfigNode;
            this.OutFlipXHandle = this.FindNode("OUT_FLIP_X", false) as ConfigNode;
            this.OutFlipYHandle = this.FindNode("OUT_FLIP_Y", false) as ConfigNode;
        }
    }
}
