/*
 * Exposes a HidDevice through the HidTransport interface in the same way as BufferAdapter. Each
 * member returns the HidDevice result unchanged, and PrimaryReader and SecondaryReader inherit all
 * of this.
 */
namespace Adapters
{
    internal class ReaderAdapter : global::DeviceAccess.HidDevice, global::Device.HidTransport
    {
        public bool Send(object value)
        {
            return base.Send(value);
        }

        public bool Send(byte[] data)
        {
            return base.Send(data);
        }

        public T GetFeature<T>(byte reportId)
        {
            return base.GetFeature<T>(reportId);
        }

        public bool TryGetFeature<T>(byte reportId, out T result)
        {
            return base.TryGetFeature(reportId, out result);
        }

        public bool SetFeature(byte reportId, byte[] data)
        {
            return base.SetFeature(reportId, data);
        }
    }
}
