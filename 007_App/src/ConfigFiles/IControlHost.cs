/*
 * Joins the three Flash device contracts into one host contract and adds code-keyed link opening
 * and set/get transfers over arrays of any element type.
 */
using System;
namespace ConfigFiles
{
    public interface IControlHost  : global::Flash.IDeviceHost, global::Flash.IDeviceChannel, global::Flash.IDeviceLink
    {
        global::App.Merging.DeviceLink OpenLink(byte code, bool waitForResponse);

        bool NotificationEnabled { get; }

        bool SendSet(byte code, System.Array output, bool waitForResponse, System.Array input, int offset, int length);

        byte[] SendGet(byte code, System.Array input, bool waitForResponse, int length);
    }
}
