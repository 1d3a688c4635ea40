/*
 * Declares control-side interfaces for acquiring a channel range, driving a touch controller, and
 * reading raw frames. It also declares the byte-level transport and word-level decoder that
 * IDeviceBridge combines. Transport calls address a device by a byte and move data through untyped
 * Array buffers, with optional offset and count. Decoder calls address uint locations.
 */
using System;

namespace Control
{
    internal interface ITouchAcquirer
    {
        ChannelRange Acquire();
    }

    public interface ITouchController
    {
        void Configure(TouchConfig config);

        void SetPhase(TouchPhase phase, int value);

        void SetMode(TouchLayout layout);

        void MoveTo(int x, int y);

        bool IsActive();

        void SetActive(bool active);

        int GetLevel();

        void SetLevel(int level);
    }

    internal interface ITouchFrameReader
    {
        byte[] ReadFrame(ushort address, int count);
    }

    public interface ITouchTransport
    {
        /// <summary>
        /// The defaults 8, 119 and false are compiled into each caller, so calls made through this
        /// interface use them even if an implementation declares other defaults.
        /// </summary>
        bool[] ScanBus(byte firstAddress = 8, byte lastAddress = 119, bool verbose = false);

        bool Open();

        bool Close();

        bool Send(byte address, Array data);

        bool SendPartial(byte address, Array data, int offset, int count);

        bool Receive(byte address, Array buffer);

        bool ReceivePartial(byte address, Array buffer, int offset, int count);

        byte[] ReadBytes(byte address, int count);

        /// <summary>
        /// IDeviceBridge adds an overload of this with a repeatedStart flag, so an implementer of
        /// that interface provides both.
        /// </summary>
        bool Exchange(byte address, Array writeData, Array readBuffer, int writeCount, int readCount);

        byte[] ReadBlock(byte address, Array request, int count);

        bool IsConnected();

        bool ExchangeBuffers(byte address, Array writeData, Array readBuffer, int writeCount, int readCount);

        byte[] ReadBuffer(byte address, Array request, int count);

        void Flush();

        void Reset();
    }

    public interface ITouchDecoder
    {
        uint[] DecodeWords(uint address, int count);

        bool Validate(uint address, uint[] values);

        bool Check();

        bool IsSupported(uint address);

        byte[] EncodeBytes(int count);

        uint Mask(uint value, int shift, uint mask = 0u);

        bool SetEnabled(bool enabled);

        bool TryDecode(uint address, int count);

        bool VerifyBytes(byte[] data, int offset, int count);

        string Describe();

        bool Apply(TouchSource source, byte[] data);
    }
}
