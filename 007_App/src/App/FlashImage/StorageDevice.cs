using Capture;
using CheckFramework;
using Control;

namespace App.FlashImage {
	/// <summary>
	/// Base for one storage chip kind; subclasses supply every read, write, check and state query,
	/// and this class keeps only the link, chip kind and level plus thin helpers built on those
	/// abstract members.
	/// </summary>
	internal abstract class StorageDevice {
		private TouchEvent kind;

		private IDeviceBridge owner;

		private byte level;

		public abstract bool IsOpen { get; }

		public abstract bool Open(SensorRange range);

		public abstract SensorRange GetHeader();

		public abstract byte[] ReadBytes(int count);

		public abstract byte[] ReadRange(int offset, int count);

		public abstract bool IsLocked { get; }

		public abstract bool IsUnlocked { get; }

		public abstract bool Flush();

		public abstract bool IsDirty { get; }

		public abstract bool SetEnabled(bool enabled);

		public abstract bool SetActive(bool active);

		public abstract bool IsBusy { get; }

		public abstract uint[] ReadWords(uint address, int count);

		public abstract ushort[] ReadShorts(uint address, int count);

		public abstract byte[] ReadBlock(uint address, int count);

		public abstract void WriteWords(uint address, uint[] values);

		public abstract void WriteShorts(uint address, ushort[] values);

		public abstract void WriteBlock(uint address, byte[] data);

		public abstract ushort ReadShortAt(uint address, int index, uint mask = 0u);

		public abstract bool Contains(uint address);

		public abstract byte[] ReadPage(int page);

		public abstract bool Matches(SensorFlags flags, uint value);

		public abstract bool Verify(byte[] data, int offset, int count);

		public abstract uint ReadValue(uint address, int index, uint mask = 0u);

		public abstract ushort ReadShortValue(uint address, int index, uint mask = 0u);

		public abstract bool IsValid();

		public abstract bool Reset(bool wait = true);

		public abstract bool Commit(bool wait = true);

		public abstract uint GetLength();

		public abstract bool SetFlag(uint flag, bool value = true);

		public abstract byte[] ReadFrom(byte[] command, int count);

		public abstract bool CompareRange(byte[] first, byte[] second, int offset, int count);

		public abstract bool WriteValues(uint address, uint[] values);

		public abstract bool SetValue(uint address, uint value = 0u);

		public abstract uint GetValue(uint address);

		public abstract bool IsEmpty();

		public abstract bool Rewind();

		public abstract bool IsAligned { get; }

		public abstract byte[] ReadTail(int count);

		public abstract bool Write(byte[] data);

		public abstract bool Sync();

		public abstract bool IsSynced();

		public abstract bool Lock();

		public abstract bool IsWritable { get; }

		public abstract bool Select(SensorScale scale, byte index = 0);

		public abstract ImageCapturer Find(SensorScale scale);

		public abstract ImageCapturer GetEntry();

		public abstract bool IsOnline();

		public abstract RegionCollection GetInfo();

		public abstract bool IsReadOnly { get; }

		public abstract bool Attach(SensorGain gain);

		public abstract SensorMatrix GetState();

		public abstract byte[][] ReadChunks();

		public abstract bool IsFormatted { get; }

		public abstract string Describe();

		public abstract ImageSize GetStatus();

		public abstract bool WriteBytesFor(KeyKind keyKind, byte index, byte[] data);

		public abstract bool WriteWordsFor(KeyKind keyKind, byte index, uint[] values);

		public abstract byte[] ReadBytesFor(KeyKind keyKind, byte index, byte count);

		public abstract bool TryGetStatus(out bool ready, out byte status);

		public abstract uint[] ReadWordsPage(int start = 0, int count = 50);

		public abstract uint ReadWord(int index);

		public abstract bool SetMode(bool enabled, byte mode);

		public abstract bool WriteWordsAt(byte address, uint[] values);

		public abstract bool WriteWordAt(int index, uint value);

		public abstract bool WriteBytesAt(byte address, byte[] data);

		public abstract bool SetBytePair(byte first, byte second);

		public abstract bool ReadBlockWithLength(byte command, byte index, out byte[] data, int count);

		public abstract bool ReadSegment(out byte[] data, int count);

		public abstract bool Initialize(SensorError error = SensorError.Fault);

		public abstract byte GetFlags();

		public abstract bool SetTriple(byte first, byte second, byte third);

		public abstract bool CheckTriple(byte first, byte second, byte third);

		public abstract bool WriteArrays(byte[] first, byte[] second);

		public abstract bool CompareArrays(byte[] first, byte[] second);

		public abstract bool CheckPair(byte first, byte second);

		public abstract bool ClearPair(byte first, byte second);

		public abstract bool TestPair(byte first, byte second);

		public abstract bool IsCleared();

		public abstract bool IsStopped();

		public abstract bool IsPaused();

		public abstract bool IsRunning();

		public abstract bool SetByte(byte value);

		public abstract byte[] ReadFlagged(out bool flagged, int count);

		public TouchEvent GetKind() {
			return kind;
		}

		protected void SetKind(TouchEvent value) {
			kind = value;
		}

		public IDeviceBridge GetOwner() {
			return owner;
		}

		private void SetOwner(IDeviceBridge value) {
			owner = value;
		}

		public byte GetLevel() {
			return level;
		}

		private void SetLevel(byte value) {
			level = value;
		}

		public StorageDevice(IDeviceBridge bridge, byte deviceLevel) {
			// Every instance starts with kind Down; a subclass can change it later through the
			// protected SetKind, while owner and level are fixed here.
			this.SetKind(TouchEvent.Down);
			this.SetOwner(bridge);
			this.SetLevel(deviceLevel);
		}

		public StorageDevice() {
			// With no bridge, owner stays null and level zero, so callers of GetOwner must allow
			// for null on instances built this way.
			this.SetKind(TouchEvent.Down);
			this.SetOwner(null);
			this.SetLevel(0);
		}

		public byte[] ReadRaw(int count) {
			return this.ReadRange(0, count);
		}

		public byte ReadByte(int offset) {
			// Reads a one-byte range and takes element zero, so an empty or null result from
			// ReadRange throws here instead of returning a value.
			return this.ReadRange(offset, 1)[0];
		}

		public bool WriteRaw(byte[] data) {
			// Despite the name this only calls Verify over the whole array; data must not be null,
			// since its Length is read first.
			return this.Verify(data, 0, data.Length);
		}

		public bool CompareWith(byte[] first, byte[] second) {
			// The count comes from second.Length, so second must not be null and first is expected
			// to hold at least that many bytes from offset zero.
			return this.CompareRange(first, second, 0, second.Length);
		}

		public bool CheckEmpty(byte[] data) {
			// Passes a null second array with offset and count zero, so the subclass CompareRange
			// must accept null when count is zero or this throws.
			return this.CompareRange(data, null, 0, 0);
		}

		public bool ClearWords(uint address) {
			// Passes null values, so the subclass WriteValues decides what a null array means at
			// that address; this helper adds no check of its own.
			return this.WriteValues(address, null);
		}

		public bool SetWord(uint address, uint value) {
			// The one- to four-word helpers below all wrap their arguments in a fresh array in
			// argument order and hand it to WriteValues, which writes from address upward.
			uint[] values = new uint[] {
				value
			};

			return this.WriteValues(address, values);
		}

		public bool SetWordPair(uint address, uint first, uint second) {
			uint[] values = new uint[] {
				first,
				second
			};

			return this.WriteValues(address, values);
		}

		public bool SetWordTriple(uint address, uint first, uint second, uint third) {
			uint[] values = new uint[] {
				first,
				second,
				third
			};

			return this.WriteValues(address, values);
		}

		public bool SetWordQuad(uint address, uint first, uint second, uint third, uint fourth) {
			uint[] values = new uint[] {
				first,
				second,
				third,
				fourth
			};

			return this.WriteValues(address, values);
		}

		public bool IsReady() {
			// Readiness is taken wholly from the subclass IsWritable property.
			return this.IsWritable;
		}

		/// <summary>
		/// Byte codes for the level; the values are not contiguous, so do not treat them as an
		/// index range.
		/// </summary>
		public enum LevelCode : byte {
			Alpha = 1,
			AlphaAlt = 2,
			Beta = 3,
			BetaAlt = 4,
			Gamma = 208,
			GammaAlt = 209,
			Delta = 210,
			DeltaAlt = 211,
			Epsilon = 212
		}

		public enum KeyKind : byte {
			Primary = 16,
			Secondary = 17
		}
	}
}
