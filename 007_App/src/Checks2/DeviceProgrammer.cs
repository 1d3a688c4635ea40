using System;
using App.FlashImage;
using Capture;
using CheckFramework;
using Control;
using ElectrodeChecks;

namespace Checks2
{
    class DeviceProgrammer : u
    {
        public const uint MaxByteValue = 254;
        private enum Opcode : byte
        {
            WriteRegister = (byte) 160,
            ReadRegister = (byte) 161,
            Start = (byte) 162,
            Maintenance = (byte) 163,
            ReadStatus = (byte) 164,
            ReadSector = (byte) 175,
            ReadText = (byte) 159,
            Command = (byte) 176,
            ReadData = (byte) 177,
            WriteData = (byte) 178,
            EraseChip = (byte) 180,
            EraseSector = (byte) 181,
            SetFlag = (byte) 182,
            SetMode = (byte) 183,
            Lock = (byte) 184,
            SetState = (byte) 187,
            Close = (byte) 188,
            Enable = (byte) 189,
            Initialize = (byte) 190,
            Invert = (byte) 191,
            Configure = (byte) 240,
            ReadMeasurement = (byte) 241
        }

        public enum RegisterGroup : byte
        {
            Group16 = (byte) 16,
            Group17 = (byte) 17,
            Group32 = (byte) 32,
            Group33 = (byte) 33,
            Group48 = (byte) 48,
            Group49 = (byte) 49,
            Group50 = (byte) 50,
            Group64 = (byte) 64,
            Group65 = (byte) 65,
            Group66 = (byte) 66,
            Group80 = (byte) 80,
            Group96 = (byte) 96
        }

        public const uint ReadyStatus = 128;

        public DeviceProgrammer(
            IDeviceBridge bridge,
            byte address
        )
            : base(bridge, address) {
            this.SetKind(TouchEvent.Tap);
        }

        public override string ToString()
        {
            return "Main r.0";
        }

        public override bool IsOpen
        {
            get { return true; }
        }

        protected bool SendCommand(StorageDevice.LevelCode command, ushort argument = (ushort) 0)
        {
            byte[] packet;

            if ((int) argument != 0) {
                packet = new byte[4] {
                    (byte)
                    DeviceProgrammer.Opcode.Command,
                    (byte) command,
                    (byte) argument,
                    (byte) ((uint) argument >> 8)
                };
            }
            else {
                packet = new byte[2] {
                    (byte)
                    DeviceProgrammer.Opcode.Command,
                    (byte) command
                };
            }

            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        protected bool ReadBuffer(byte[] buffer, int offset, byte length = (byte) 32)
        {
            byte[] request = new byte[2] {
                (byte) DeviceProgrammer.Opcode.ReadData,
                length
            };
            return this.GetOwner().Exchange(this.GetLevel(), (Array) request, this.P(), (Array) buffer, offset, (int) length);
        }

        protected void WriteBuffer(byte[] buffer, int offset, int count)
        {
            if ((int) buffer.Length < offset + count)
                throw new ArgumentOutOfRangeException();
            int chunkSize = this.p();
            int remaining = count;
            int position;

            for (position = 0; remaining > chunkSize; remaining -= chunkSize) {
                this.ReadBuffer(buffer, offset + position, (byte) chunkSize);
                position += chunkSize;
            }

            if (remaining <= 0)
                return;
            this.ReadBuffer(buffer, offset + position, (byte) remaining);
        }

        protected byte[] ReadChunk(int length)
        {
            byte[] buffer = new byte[length];
            this.WriteBuffer(buffer, 0, length);
            return buffer;
        }

        protected bool WriteChunk(byte[] data, int offset, int length = 32)
        {
            if (offset + length > data.Length)
                throw new ArgumentException();
            byte[] packet = new byte[1 + length];
            packet[0] = (byte) DeviceProgrammer.Opcode.WriteData;
            Buffer.BlockCopy((Array) data, offset, (Array) packet, 1, length);
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        protected bool WriteAll(byte[] data, int offset, int count)
        {
            int remaining;
            int chunkSize;

            for (remaining = count, chunkSize = this.p(); remaining > chunkSize;
                 remaining -= chunkSize) {
                if (!this.WriteChunk(data, offset, chunkSize))
                    return false;
                offset += chunkSize;
            }

            if (remaining <= 0 || this.WriteChunk(data, offset, remaining))
                return true;
            return false;
        }

        public override bool WriteBytesFor(StorageDevice.KeyKind kind, byte offset, byte[] data)
        {
            byte[] packet = new byte[3 + data.Length];
            packet[0] = (byte) DeviceProgrammer.Opcode.WriteRegister;
            packet[1] = (byte) kind;
            packet[2] = offset;
            Buffer.BlockCopy((Array) data, 0, (Array) packet, 3, data.Length);
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override bool WriteWordsFor(StorageDevice.KeyKind kind, byte offset, uint[] words)
        {
            byte[] packet = new byte[3 + words.Length * 4];
            packet[0] = (byte) DeviceProgrammer.Opcode.WriteRegister;
            packet[1] = (byte) kind;
            packet[2] = offset;
            Buffer.BlockCopy((Array) words, 0, (Array) packet, 3, words.Length * 4);
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override byte[] ReadBytesFor(StorageDevice.KeyKind kind, byte offset, byte length)
        {
            byte[] request = new byte[4] {
                (byte) DeviceProgrammer.Opcode.ReadRegister,
                (byte) kind,
                offset,
                length
            };
            return this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), 1 + (int) length);
        }

        public override bool TryGetStatus(out bool flag, out byte value)
        {
            byte[] data = this.ReadBytesFor(StorageDevice.KeyKind.Primary, (byte) 0, (byte) 2);

            if (data == null) {
                flag = false;
                value = (byte) 0;
                return false;
            }

            flag = (uint) data[1] > 0U;
            value = data[2];
            return true;
        }

        public override SensorRange GetHeader()
        {
            return (SensorRange) this.ReadByte(4);
        }

        public override bool Open(SensorRange range)
        {
            byte[] packet;

            switch (range) {
                case SensorRange.High:
                    packet = new byte[4] {
                        (byte)
                        DeviceProgrammer.Opcode.SetState,
                        (byte) 144,
                        (byte) 115,
                        (byte) 80
                    };
                    break;

                case SensorRange.HighMax:
                    packet = new byte[4] {
                        (byte)
                        DeviceProgrammer.Opcode.SetState,
                        (byte) 150,
                        (byte) 48,
                        (byte) 186
                    };
                    break;

                case SensorRange.NominalMax:
                    packet = new byte[4] {
                        (byte)
                        DeviceProgrammer.Opcode.SetState,
                        (byte) 153,
                        (byte) 228,
                        (byte) 61
                    };
                    break;

                case SensorRange.Low:
                    packet = new byte[4] {
                        (byte)
                        DeviceProgrammer.Opcode.SetState,
                        (byte) 128,
                        (byte) 173,
                        (byte) 177
                    };
                    break;

                default:
                    packet = new byte[2] {
                        (byte)
                        DeviceProgrammer.Opcode.SetState,
                        (byte) range
                    };
                    break;
            }

            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override bool IsLocked
        {
            get { return true; }
        }

        public override bool IsUnlocked
        {
            get { return true; }
        }

        public override bool Flush()
        {
            byte[] packet = new byte[3] {
                (byte)
                DeviceProgrammer.Opcode.Initialize,
                (byte) 1,
                (byte) 0
            };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override bool IsDirty
        {
            get { return true; }
        }

        public override bool SetEnabled(bool enabled)
        {
            byte[] packet = new byte[2] {
                (byte)
                DeviceProgrammer.Opcode.Enable,
                enabled ? (byte) 1 : (byte) 0
            };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override bool SetActive(bool active)
        {
            if (active) {
                byte[] packet = new byte[3] {
                    (byte)
                    DeviceProgrammer.Opcode.Invert,
                    (byte) 17,
                    (byte) 17
                };
                return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
            }

            byte[] inactivePacket = new byte[3] {
                (byte)
                DeviceProgrammer.Opcode.Invert,
                (byte) 213,
                (byte) 171
            };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) inactivePacket);
        }

        public override bool IsAligned
        {
            get { return true; }
        }

        public override byte[] ReadTail(int length)
        {
            this.SendCommand(StorageDevice.LevelCode.Alpha);
            return this.ReadChunk(length);
        }

        public override bool Write(byte[] data)
        {
            this.SendCommand(StorageDevice.LevelCode.Alpha);
            return this.WriteAll(data, 0, data.Length);
        }

        public override bool Sync()
        {
            byte[] packet = new byte[1] { (byte) DeviceProgrammer.Opcode.EraseChip };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet))
                return false;

            while (((int) this.ReadByte(0) & 1) != 0)
            {
            }

            return true;
        }

        public override bool IsSynced()
        {
            byte[] packet = new byte[1] { (byte) DeviceProgrammer.Opcode.EraseSector };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet))
                return false;

            while (((int) this.ReadByte(0) & 1) != 0)
            {
            }

            return true;
        }

        public override bool Lock()
        {
            byte[] packet = new byte[1] { (byte) DeviceProgrammer.Opcode.Close };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override bool IsWritable
        {
            get { return true; }
        }

        public override bool Select(SensorScale scale, byte value = (byte) 0)
        {
            byte[] packet = new byte[3] {
                (byte)
                DeviceProgrammer.Opcode.SetFlag,
                (byte) scale,
                value == (byte) 0 ? (byte) 0 : (byte) 1
            };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override ImageCapturer Find(SensorScale scale)
        {
            this.SendCommand(StorageDevice.LevelCode.AlphaAlt);
            byte[] header = this.ReadChunk(4);
            int width = (int) header[0];
            int height = (int) header[1];

            if (width * height == 0)
                return (ImageCapturer) null;

            byte[] pixels;

            if (scale == SensorScale.Scale20 || scale == SensorScale.Scale21) {
                byte[] bits = this.ReadChunk(width * height / 8);
                return
                    (ImageCapturer) new ChannelProfiles.s(
                        width,
                        height,
                        bits,
                        1f
                    );
            }

            if (scale == SensorScale.Scale3 || scale == SensorScale.Scale8) {
                pixels = this.ReadChunk(width * height);
                return (ImageCapturer) new ChannelProfiles.S(width, height, pixels, 1f);
            }

            byte[] data = this.ReadChunk(width * height);
            return (ImageCapturer) new ChannelProfiles.r(width, height, data, 1f);
        }

        public override ImageCapturer GetEntry()
        {
            this.SendCommand(StorageDevice.LevelCode.AlphaAlt);
            byte[] header = this.ReadChunk(4);
            int width = (int) header[0];
            int height = (int) header[1];

            if (width * height == 0)
                return (ImageCapturer) null;

            byte[] data = this.ReadChunk(width * height);
            return (ImageCapturer) new ChannelProfiles.r(width, height, data, 1f);
        }

        public override bool IsOnline()
        {
            byte[] packet = new byte[1] { (byte) DeviceProgrammer.Opcode.Lock };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override RegionCollection GetInfo()
        {
            this.SendCommand(StorageDevice.LevelCode.BetaAlt);
            int count = (int) this.ReadChunk(1)[0];
            RegionCollection regions = new RegionCollection(count);

            if (count > 0) {
                byte[] data = this.ReadChunk(count * 5);

                for (int index = 0; index < count; ++index)
                    regions.A(index, new ScreenRegion((int) data[5 * index], (int) data[5 * index + 1], (int) data[5 * index + 2], (int) data[5 * index + 3], (TouchFlags) data[5 * index + 4]));
            }

            return regions;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override bool Attach(SensorGain gain)
        {
            byte[] packet = new byte[2] {
                (byte)
                DeviceProgrammer.Opcode.SetMode,
                (byte) gain
            };
            return ((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet);
        }

        public override SensorMatrix GetState()
        {
            this.SendCommand(StorageDevice.LevelCode.Beta);
            byte[] header = this.ReadChunk(4);
            int cdCount = (int) header[0];
            int csCount = (int) header[1];
            byte[] data = this.ReadChunk(cdCount + csCount);
            byte[] cdValues = new byte[cdCount];
            byte[] csValues = new byte[csCount];
            Buffer.BlockCopy((Array) data, 0, (Array) cdValues, 0, cdCount);
            Buffer.BlockCopy((Array) data, cdCount, (Array) csValues, 0, csCount);
            return new SensorMatrix(cdCount, csCount, cdValues, csValues);
        }

        public override byte[][] ReadChunks()
        {
            byte[][] chunks = new byte[5][];
            this.SendCommand(StorageDevice.LevelCode.Gamma);
            byte[] header = this.ReadChunk(20);
            ushort firstLength = BitConverter.ToUInt16(header, 4);
            ushort secondLength = BitConverter.ToUInt16(header, 8);
            ushort thirdLength = BitConverter.ToUInt16(header, 12);
            ushort fourthLength = BitConverter.ToUInt16(header, 16);
            this.SendCommand(StorageDevice.LevelCode.GammaAlt);
            byte[] first = this.ReadChunk(
                (int) firstLength
            );
            this.SendCommand(StorageDevice.LevelCode.Delta);
            byte[] second = this.ReadChunk(
                (int) secondLength
            );
            this.SendCommand(StorageDevice.LevelCode.DeltaAlt);
            byte[] third = this.ReadChunk(
                (int) thirdLength
            );
            this.SendCommand(StorageDevice.LevelCode.Epsilon);
            byte[] fourth = this.ReadChunk(
                (int) fourthLength
            );
            chunks[0] = header;
            chunks[1] = first;
            chunks[2] = second;
            chunks[3] = third;
            chunks[4] = fourth;
            return chunks;
        }

        private byte ReadTextLength()
        {
            byte[] request = new byte[1] { (byte) DeviceProgrammer.Opcode.ReadText };
            byte[] response = this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), 1);

            if (response != null)
                return response[0];
            return (byte) 0;
        }

        public override bool IsFormatted
        {
            get { return true; }
        }

        public override string Describe()
        {
            byte length = this.ReadTextLength();

            if ((int) length > 0) {
                byte[] request = new byte[2] {
                    (byte)
                    DeviceProgrammer.Opcode.ReadText,
                    length
                };
                byte[] response = this.GetOwner().Receive(this.GetLevel(), (Array) request, true, (int) length);
                return System.Text.Encoding.ASCII.GetString(response, 0, (int) length).Replace("\n", Environment.NewLine);
            }

            return string.Empty;
        }

        public override ImageSize GetStatus()
        {
            ushort value = BitConverter.ToUInt16(this.ReadRange(8, 2), 0);
            return new ImageSize((int) value & 15, (int) value >> 4);
        }

        public override uint[] ReadWordsPage(int index = 0, int count = 50)
        {
            byte[] data = this.ReadBytesFor(StorageDevice.KeyKind.Secondary, (byte) (index * 4), (byte) (count * 4));

            if (data == null)
                return null;

            uint[] words = new uint[count];
            Buffer.BlockCopy((Array) data, 1, (Array) words, 0, data.Length - 1);
            return words;
        }

        public override uint ReadWord(int index)
        {
            return this.ReadWordsPage(index, 1)[0];
        }

        public override bool SetMode(bool enabled, byte value)
        {
            byte[] data = new byte[2] {
                enabled ? (byte) 1 : (byte) 0,
                value
            };
            return this.WriteBytesFor(StorageDevice.KeyKind.Primary, (byte) 0, data);
        }

        public override bool WriteWordsAt(byte offset, uint[] words)
        {
            return this.WriteWordsFor(StorageDevice.KeyKind.Secondary, offset, words);
        }

        public override bool WriteWordAt(int index, uint value)
        {
            return this.WriteWordsAt((byte) (index * 4), new uint[1] { value });
        }

        public override bool WriteBytesAt(byte offset, byte[] data)
        {
            if (data.Length % 4 > 0)
                return false;
            byte[] packet = new byte[3 + data.Length];
            packet[0] = (byte) DeviceProgrammer.Opcode.WriteRegister;
            packet[1] = (byte) DeviceProgrammer.RegisterGroup.Group17;
            packet[2] = offset;
            Buffer.BlockCopy((Array) data, 0, (Array) packet, 3, data.Length);

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool SetBytePair(byte first, byte second)
        {
            byte[] packet = new byte[4] {
                (byte)
                DeviceProgrammer.Opcode.WriteRegister,
                (byte) DeviceProgrammer.RegisterGroup.Group16,
                first,
                second
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool ReadBlockWithLength(byte first, byte second, out byte[] data, int length)
        {
            data = (byte[]) null;
            byte[] request = new byte[4] {
                (byte)
                DeviceProgrammer.Opcode.ReadRegister,
                (byte) DeviceProgrammer.RegisterGroup.Group17,
                first,
                second
            };
            data = this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), length);

            if (data == null)
                return false;

            return true;
        }

        public override bool ReadSegment(out byte[] data, int length)
        {
            data = (byte[]) null;
            byte[] request = new byte[2] {
                (byte)
                DeviceProgrammer.Opcode.ReadRegister,
                (byte) DeviceProgrammer.RegisterGroup.Group16
            };
            data = this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), length);

            if (data == null)
                return false;

            return true;
        }

        public override bool Initialize(SensorError error = SensorError.Fault)
        {
            byte[] packet = new byte[2] {
                (byte)
                DeviceProgrammer.Opcode.Start,
                (byte) error
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override byte GetFlags()
        {
            byte[] request = new byte[1] { (byte) DeviceProgrammer.Opcode.ReadStatus };
            return this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), 1)[0];
        }

        public override bool SetTriple(byte first, byte second, byte third)
        {
            byte[] packet = new byte[5] {
                (byte)
                DeviceProgrammer.Opcode.Maintenance,
                (byte) DeviceProgrammer.RegisterGroup.Group16,
                first,
                second,
                third
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool CheckTriple(byte first, byte second, byte third)
        {
            byte[] packet = new byte[5] {
                (byte)
                DeviceProgrammer.Opcode.Maintenance,
                (byte) DeviceProgrammer.RegisterGroup.Group17,
                first,
                second,
                third
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool WriteArrays(byte[] first, byte[] second)
        {
            byte[] packet = new byte[2 + first.Length + second.Length];
            packet[0] = (byte) DeviceProgrammer.Opcode.Maintenance;
            packet[1] = (byte) DeviceProgrammer.RegisterGroup.Group32;
            Buffer.BlockCopy((Array) first, 0, (Array) packet, 2, first.Length);
            Buffer.BlockCopy((Array) second, 0, (Array) packet, 2 + first.Length, second.Length);

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool CompareArrays(byte[] first, byte[] second)
        {
            byte[] packet = new byte[2 + first.Length + second.Length];
            packet[0] = (byte) DeviceProgrammer.Opcode.Maintenance;
            packet[1] = (byte) DeviceProgrammer.RegisterGroup.Group33;
            Buffer.BlockCopy((Array) first, 0, (Array) packet, 2, first.Length);
            Buffer.BlockCopy((Array) second, 0, (Array) packet, 2 + first.Length, second.Length);

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool CheckPair(byte first, byte second)
        {
            byte[] packet = new byte[4] {
                (byte)
                DeviceProgrammer.Opcode.Maintenance,
                (byte) DeviceProgrammer.RegisterGroup.Group48,
                first,
                second
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool ClearPair(byte first, byte second)
        {
            byte[] packet = new byte[4] {
                (byte)
                DeviceProgrammer.Opcode.Maintenance,
                (byte) DeviceProgrammer.RegisterGroup.Group49,
                first,
                second
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool TestPair(byte first, byte second)
        {
            byte[] packet = new byte[4] {
                (byte)
                DeviceProgrammer.Opcode.Maintenance,
                (byte) DeviceProgrammer.RegisterGroup.Group50,
                first,
                second
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool IsCleared()
        {
            byte[] packet = new byte[2] { (byte) 163, (byte) 64 };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool IsStopped()
        {
            byte[] packet = new byte[2] { (byte) 163, (byte) 65 };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool IsPaused()
        {
            byte[] packet = new byte[2] { (byte) 163, (byte) 66 };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool IsRunning()
        {
            byte[] packet = new byte[2] { (byte) 163, (byte) 80 };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override bool SetByte(byte value)
        {
            byte[] packet = new byte[3] { (byte) 163, (byte) 96, value };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet) || !this.WaitReady(0, 3000))
                return false;
            return true;
        }

        public override byte[] ReadFlagged(out bool flagged, int length)
        {
            flagged = false;
            byte[] response = (byte[]) null;
            byte[] request = new byte[1] { (byte) 175 };
            response = this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), length);

            if (response != null)
                flagged = response[1] == (byte) 129;

            return response;
        }

        private bool WaitReady(int delay = 0, int timeout = 3000)
        {
            int start = Environment.TickCount;

            while ((int) this.GetFlags() != 128) {
                System.Threading.Thread.Sleep(delay);

                if (Environment.TickCount - start > timeout)
                    return false;
            }

            return true;
        }

        public override bool Probe(int mode)
        {
            byte[] packet = new byte[2] {
                (byte)
                DeviceProgrammer.Opcode.Configure,
                (byte) mode
            };

            if (!((ITouchTransport) this.GetOwner()).Send(this.GetLevel(), (Array) packet))
                return false;

            while (((int) this.ReadByte(0) & 1) != 0)
            {
            }

            return true;
        }

        public override bool Measure(out double mean, out double deviation)
        {
            byte[] request = new byte[1] { (byte) 241 };
            byte[] response = this.GetOwner().Receive(this.GetLevel(), (Array) request, this.P(), 12);
            byte frames = response[0];
            byte rows = response[1];
            byte columns = response[2];
            int mode = (int) response[3];
            uint sum = BitConverter.ToUInt32(response, 4);
            uint squareSum = BitConverter.ToUInt32(response, 8);

            if (mode == 0) {
                mean = (double) sum / (double) (rows * columns) / (double) frames;
                deviation = Math.Sqrt((double) squareSum / 256.0 / (double) frames);
            }
            else {
                mean = (double) sum / (double) (rows * columns);
                deviation = Math.Sqrt((double) squareSum / (double) frames);
            }

            return true;
        }
    }
}
