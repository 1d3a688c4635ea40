using System;
using Microsoft.Win32;
using System.Collections.Generic;

namespace Drawing.WindowsUsb
{
	/// <summary>
	/// Reads device descriptions and parent IDs from the HidUsb service entries in the registry.
	/// </summary>
	internal class HidUsbScan
	{
		/// <summary>
		///     Gets the description and parent-device ID values for the given HID path name.
		/// </summary>
		/// <param name="hidPathName">The HID path name.</param>
		/// <returns>An array holding [0] driver description and [1] parent ID values.</returns>
		internal string[] DvName(string hidPathName)
		{
			if (string.IsNullOrEmpty(hidPathName))
			    return new[] { "none", "none" };

			// The first 12 characters are skipped, so a path shorter than that, or with no '&',
			// throws.
			var len = hidPathName.LastIndexOf("&", StringComparison.Ordinal) - 12;
			var dvChild = hidPathName.Substring(12, len).ToUpper();

			//Computer Path Name Format: hid#vid_111&pid_222#300ED06800200000&col01#00daec88-0000-0000-af02-000011ab5f75
			var pnpid = dvChild.Substring(0, 4) + dvChild.Substring(8, 5) + " : ";
			var child = dvChild.Substring(14);
			var dvNm = pnpid + child;
			

			// Tablet Path Name Format: hid#wacom_hid+device#6&379e83de&0&0000#000000461242f69f&00&0001#000000461242f69f&00&0001#000081e30a6b4dfc#90
			var rtnParent = pnpid + ScanHid("ParentIdPrefix", child);
			// Paths without "hid#vid" take their parent from the segments between the last "hid#"
			// and the last two '#' separators.
			if (!hidPathName.Contains("hid#vid"))
			{
				int pos = hidPathName.LastIndexOf("hid#");
				string value = hidPathName.Substring(pos + 4, hidPathName.Length - pos - 4);
				pos = value.LastIndexOf("#");
				string mem = value.Substring(0, pos);
				pos = mem.LastIndexOf("#");
				rtnParent = mem.Substring(0, pos);
			}

			return new[] { dvNm, rtnParent };

		}

		/// <summary>
		///     Gets the driver description for the given HID driver version.
		/// </summary>
		/// <param name="hidDriver">The HID driver found.</param>
		/// <returns>A string that describes the driver.</returns>
		internal string GetUsbName(string hidDriver)
		{
			if (string.IsNullOrEmpty(hidDriver))
			    return "none";

			return ScanHid("Driver", hidDriver);
		}

		/// <summary>
		///     Scan the HID key for a description string.
		/// </summary>
		/// <param name="srchKey">The key to search for.</param>
		/// <param name="value">The value to search by.</param>
		/// <returns>A description string.</returns>
		private string ScanHid(string srchKey, string value)
		{
			var vals = ScanKey(srchKey);
			var reg0 = vals[0];
			var reg1 = vals[1];

			for (var i = 0; i < reg0.Length; i++)
			{
				// Picks the first registry entry whose value occurs inside the searched text,
				// ignoring case.
				if (reg0[i] == null || value.IndexOf(reg0[i], StringComparison.OrdinalIgnoreCase) < 0)
				    continue;
				
				return reg1[i].ToUpper();
			}

			return "";
		}

		/// <summary>
		///     Scan the HID keys for a particular reg key name.
		/// </summary>
		/// <param name="srchKey">The key of interest.</param>
		private string[][] ScanKey(string srchKey)
		{
			int sz;
			// A missing or unreadable Count leaves sz at 0, so nothing is scanned.
			int.TryParse(GetRegKeyValue(@"SYSTEM\CurrentControlSet\services\HidUsb\Enum", "Count"), out sz);
			var regVal = new List<string>();
			var regNm = new List<string>();

			for (var i = 0; i < sz; i++)
			{
				var value = GetRegKeyValue(@"SYSTEM\CurrentControlSet\services\HidUsb\Enum", i.ToString());
				if (value == null)
				     continue;

				var keyVal = GetRegKeyValue(@"SYSTEM\CurrentControlSet\Enum\" + value, srchKey);
				var nameVal = value.Substring(value.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
			    regVal.Add(keyVal);
				regNm.Add(nameVal);
			}
			return new[] {regVal.ToArray(), regNm.ToArray()};
		}

		/// <summary>
		///     Gets the HID key value for the given key name.
		/// </summary>
		/// <returns>The HID key value as a string, null if nothing found.</returns>
		private string GetRegKeyValue(string key, string name)
		{
			var readKey = Registry.LocalMachine.OpenSubKey(key);
			try
			{
				// A missing value makes ToString throw, which the catch turns into null.
				return readKey != null ? readKey.GetValue(name.ToUpper()).ToString() : null;
			}
			catch
			{
				return null;
				
			}
			finally
			{
				if (readKey != null)
					readKey.Close();
			}

		}
	}
}
