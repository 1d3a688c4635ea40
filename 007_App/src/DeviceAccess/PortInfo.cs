/*
 * Holds one device node's identity as read through SetupApi. ParseRecord stores the instance
 * handle, friendly name, hardware ID and location text, then takes hub and port numbers from the
 * location text. The public getters return whatever the last ParseRecord stored. Hub and port are
 * -1 on a new object and become -1 again when the location lacks them.
 */
namespace DeviceAccess
{
    public class PortInfo : global::Device.DeviceNode
    {
        private uint rawId;

        [global::System.Runtime.CompilerServices.SpecialName]
        public uint GetRawId()
        {
            return this.rawId;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetRawId(uint value)
        {
            this.rawId = value;
            return;
        }

        private string label;

        [global::System.Runtime.CompilerServices.SpecialName]
        public string GetLabel()
        {
            return this.label;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetLabel(string value)
        {
            this.label = value;
            return;
        }

        private string serial;

        [global::System.Runtime.CompilerServices.SpecialName]
        public string GetSerial()
        {
            return this.serial;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetSerial(string value)
        {
            this.serial = value;
            return;
        }

        private string location;

        [global::System.Runtime.CompilerServices.SpecialName]
        public string GetLocation()
        {
            return this.location;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetLocation(string value)
        {
            this.location = value;
            return;
        }

        /// <summary>
        /// -1 means no hub number; it is also the value stored when the location text has no hub_#
        /// match.
        /// </summary>
        private int hubIndex = -1;

        [global::System.Runtime.CompilerServices.SpecialName]
        public int GetHubIndex()
        {
            return this.hubIndex;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetHubIndex(int value)
        {
            this.hubIndex = value;
            return;
        }

        private int portIndex = -1;

        [global::System.Runtime.CompilerServices.SpecialName]
        public int GetPortIndex()
        {
            return this.portIndex;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetPortIndex(int value)
        {
            this.portIndex = value;
            return;
        }

        /// <summary>
        /// Every call overwrites the id, label, serial and location, and can store null when a
        /// property query gives null.
        /// </summary>
        public void ParseRecord(nint deviceInfoSet, ref global::Device.SetupApi.DeviceInfoData infoData, ref global::Device.SetupApi.DeviceInterfaceData interfaceData)
        {
            var id = infoData.DevInst;
            // TrimEnd(new char[1]) strips trailing '\0' characters, because the array holds one
            // default char. The hardware ID on the next line is stored without this trim.
            var labelText = global::Device.SetupApi.GetDeviceProperty(deviceInfoSet, ref infoData, global::Device.SetupApi.DeviceProperty.FriendlyName)?.TrimEnd(new char[1]);
            var serialText = global::Device.SetupApi.GetDeviceProperty(deviceInfoSet, ref infoData, global::Device.SetupApi.DeviceProperty.HardwareId);
            var locationText = global::Device.SetupApi.GetDeviceProperty(deviceInfoSet, ref infoData, global::Device.SetupApi.DeviceProperty.LocationInformation)?.TrimEnd(new char[1]);

            this.SetRawId(id);
            this.SetLabel(labelText);
            this.SetSerial(serialText);
            this.SetLocation(locationText);

            // Hub and port are parsed only from non-blank location text; otherwise both keep their
            // current values.
            if (false == string.IsNullOrWhiteSpace(locationText))
            {
                // Takes the first match, ignoring case, of hub_# followed by 1 to 4 hex digits.
                // Substring(5) drops that five-character prefix and the digits are parsed as base
                // 16, so Port_#0003.Hub_#0002 gives hub 2.
                var m = global::System.Text.RegularExpressions.Regex.Match(locationText, @"hub_#([\da-f]{1,4})",
                                                                           global::System.Text.RegularExpressions
                                                                                                .RegexOptions
                                                                                                .IgnoreCase);
                // Convert.ToInt16 with base 16 reads 8000 to FFFF as negative, so hub_#ffff gives
                // -1, the same value as no match.
                this.SetHubIndex(m.Success ? global::System.Convert.ToInt16(m.Value.Substring(5), 16) : -1);

                m = global::System.Text.RegularExpressions.Regex.Match(locationText, @"port_#([\da-f]{1,4})",
                                                                       global::System.Text.RegularExpressions
                                                                                            .RegexOptions
                                                                                            .IgnoreCase);

                // Substring(6) drops the six characters of port_#, so the same example gives port
                // 3.
                this.SetPortIndex(m.Success ? global::System.Convert.ToInt16(m.Value.Substring(6), 16) : -1);
            }
        }
    }
}
