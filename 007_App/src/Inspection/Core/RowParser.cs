using System;
using System.Collections.Generic;
using System.Globalization;

namespace Inspection.Core
{
    /// <summary>Reads one row of a threshold map: hexadecimal values separated by commas.</summary>
    internal static class RowParser
    {
        internal static ushort[] ParseHexRow(string line)
        {
            List<ushort> values = new List<ushort>();
            foreach (string cell in line.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string hex = cell.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? cell.Substring(2) : cell;
                values.Add(ushort.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            return values.ToArray();
        }
    }
}
