/*
 * Declares link and channel contracts for a device. IControlHost inherits both, so any host must
 * implement every member here.
 */
namespace Flash
{
    public interface IDeviceLink
    {
        bool QueryState(out global::Firmware.DeviceState state);
        byte[] ReadPacket(int length);
        bool Close();
    }
    
    public interface IDeviceChannel
    {
        uint[] ReadWords(uint address, int count);
        bool WriteWords(uint address, uint[] values);
        bool Reset();
        bool Select(uint address);
        byte[] ReadBytes(int count);
        /// <summary>
        /// The default 0u is compiled into each call that omits value, so changing it requires
        /// those callers to be rebuilt.
        /// </summary>
        uint ReadFlashChecksum(uint address, int count, uint value = 0u);
        bool SetEnabled(bool enabled);
        bool Erase(uint address, int length);
        bool WriteBytes(byte[] data, int offset, int count);
        string GetDescription();
        bool Send(DeviceKind kind, byte[] data);
    }
}
