/*
 * Combines the transport, decoder and register-access interfaces into one contract and adds fetch,
 * connection check, and exchange and receive overloads that take a repeatedStart flag.
 */
using System;
using Control;

namespace CheckFramework
{
    public interface IDeviceBridge : ITouchTransport, ITouchDecoder, Hardware.Layouts.IRegisterAccess
    {
        DeviceConnection Fetch(byte address, bool keepOpen);

        bool IsConnected3();

        bool Exchange(byte address, Array writeData, bool repeatedStart, Array readBuffer, int writeCount, int readCount);

        byte[] Receive(byte address, Array request, bool repeatedStart, int count);
    }
}
