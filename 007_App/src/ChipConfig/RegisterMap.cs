/*
 * Takes a one-time snapshot of a block of 32-bit chip registers. ReadFromDevice is the only way to
 * get an instance, because the constructor is private. It asks the device's chip for each register
 * in turn and stores the value in the field whose number times four is the register's offset from
 * 0x90120000. Later changes on the chip do not show in a map already read; calling ReadFromDevice
 * again gives fresh values.
 */
using CheckFramework;

namespace ChipConfig
{
	/// <summary>
	/// A plain holder: all fields are public and writable, and nothing in this class writes values
	/// back to the chip.
	/// </summary>
	internal class RegisterMap
	{
		/// <summary>
		/// Field number n holds the register at 0x90120000 + 4n, so Register00 is the base address
		/// itself.
		/// </summary>
		public uint Register00;

		public uint Register01;

		public uint Register02;

		public uint Register03;

		public uint Register04;

		public uint Register05;

		public uint Register06;

		public uint Register07;

		public uint Register08;

		public uint Register09;

		/// <summary>
		/// Example: Register10 sits 10 × 4 = 40 = 0x28 past the base, so it is read from
		/// 0x90120028.
		/// </summary>
		public uint Register10;

		public uint Register11;

		public uint Register12;

		public uint Register13;

		public uint Register14;

		public uint Register15;

		public uint Register16;

		public uint Register17;

		public uint Register18;

		public uint Register19;

		public uint Register20;

		public uint Register21;

		public uint Register22;

		public uint Register23;

		public uint Register24;

		public uint Register25;

		public uint Register26;

		public uint Register27;

		public uint Register28;

		public uint Register29;

		public uint Register30;

		/// <summary>
		/// Register31 is the last field below offset 0x80, at 31 × 4 = 124 = 0x7C.
		/// </summary>
		public uint Register31;

		public uint Register32;

		public uint Register33;

		public uint Register34;

		public uint Register35;

		public uint Register36;

		public uint Register37;

		public uint Register38;

		public uint Register39;

		public uint Register40;

		public uint Register41;

		public uint Register42;

		public uint Register43;

		public uint Register44;

		public uint Register45;

		public uint Register46;

		public uint Register47;

		public uint Register48;

		public uint Register49;

		public uint Register50;

		public uint Register51;

		public uint Register52;

		public uint Register53;

		public uint Register54;

		public uint Register55;

		public uint Register56;

		public uint Register57;

		public uint Register58;

		public uint Register59;

		public uint Register60;

		public uint Register61;

		public uint Register62;

		public uint Register63;

		/// <summary>
		/// From Register64 the offsets pass 0x100, since 64 × 4 = 256 = 0x100.
		/// </summary>
		public uint Register64;

		public uint Register65;

		public uint Register66;

		public uint Register67;

		public uint Register68;

		public uint Register69;

		public uint Register70;

		public uint Register71;

		public uint Register72;

		public uint Register73;

		public uint Register74;

		public uint Register75;

		public uint Register76;

		public uint Register77;

		public uint Register78;

		public uint Register79;

		public uint Register80;

		public uint Register81;

		public uint Register82;

		public uint Register83;

		public uint Register84;

		public uint Register85;

		public uint Register86;

		public uint Register87;

		public uint Register88;

		public uint Register89;

		public uint Register90;

		public uint Register91;

		/// <summary>
		/// Register91 at 0x16C is followed by Register93 at 0x174 (93 × 4 = 372). Offset 0x170 is
		/// not read, and no field carries the number 92.
		/// </summary>
		public uint Register93;

		public uint Register94;

		/// <summary>
		/// Register94 at 0x178 is followed by Register96 at 0x180 (96 × 4 = 384). Offset 0x17C is
		/// not read, and no field carries the number 95.
		/// </summary>
		public uint Register96;

		public uint Register97;

		public uint Register98;

		public uint Register99;

		public uint Register100;

		public uint Register101;

		public uint Register102;

		public uint Register103;

		public uint Register104;

		public uint Register105;

		public uint Register106;

		/// <summary>
		/// Register107 is the highest field, at 107 × 4 = 428 = 0x1AC, so the reads cover
		/// 0x90120000 through 0x901201AC.
		/// </summary>
		public uint Register107;

		/// <summary>
		/// Being private, this constructor makes every map come through ReadFromDevice with each
		/// field assigned from the chip.
		/// </summary>
		private RegisterMap()
		{
		}

		/// <summary>
		/// Issues 106 separate register reads, one per field, in ascending address order, and calls
		/// device.GetChip() again for each read. Nothing here catches exceptions, so one thrown by
		/// any read ends the method and no map is returned. Whatever ReadRegister returns for a
		/// read that does not throw is stored as it is, with no checks.
		/// </summary>
		public static RegisterMap ReadFromDevice(IDevice device)
		{
			RegisterMap map = new RegisterMap();
			// Offset 0: the base address maps to Register00.
			map.Register00 = device.GetChip().ReadRegister(0x90120000u);
			map.Register01 = device.GetChip().ReadRegister(0x90120004u);
			map.Register02 = device.GetChip().ReadRegister(0x90120008u);
			map.Register03 = device.GetChip().ReadRegister(0x9012000Cu);
			map.Register04 = device.GetChip().ReadRegister(0x90120010u);
			map.Register05 = device.GetChip().ReadRegister(0x90120014u);
			map.Register06 = device.GetChip().ReadRegister(0x90120018u);
			map.Register07 = device.GetChip().ReadRegister(0x9012001Cu);
			map.Register08 = device.GetChip().ReadRegister(0x90120020u);
			map.Register09 = device.GetChip().ReadRegister(0x90120024u);
			map.Register10 = device.GetChip().ReadRegister(0x90120028u);
			map.Register11 = device.GetChip().ReadRegister(0x9012002Cu);
			map.Register12 = device.GetChip().ReadRegister(0x90120030u);
			map.Register13 = device.GetChip().ReadRegister(0x90120034u);
			map.Register14 = device.GetChip().ReadRegister(0x90120038u);
			map.Register15 = device.GetChip().ReadRegister(0x9012003Cu);
			map.Register16 = device.GetChip().ReadRegister(0x90120040u);
			map.Register17 = device.GetChip().ReadRegister(0x90120044u);
			map.Register18 = device.GetChip().ReadRegister(0x90120048u);
			map.Register19 = device.GetChip().ReadRegister(0x9012004Cu);
			map.Register20 = device.GetChip().ReadRegister(0x90120050u);
			map.Register21 = device.GetChip().ReadRegister(0x90120054u);
			map.Register22 = device.GetChip().ReadRegister(0x90120058u);
			map.Register23 = device.GetChip().ReadRegister(0x9012005Cu);
			map.Register24 = device.GetChip().ReadRegister(0x90120060u);
			map.Register25 = device.GetChip().ReadRegister(0x90120064u);
			map.Register26 = device.GetChip().ReadRegister(0x90120068u);
			map.Register27 = device.GetChip().ReadRegister(0x9012006Cu);
			map.Register28 = device.GetChip().ReadRegister(0x90120070u);
			map.Register29 = device.GetChip().ReadRegister(0x90120074u);
			map.Register30 = device.GetChip().ReadRegister(0x90120078u);
			map.Register31 = device.GetChip().ReadRegister(0x9012007Cu);
			map.Register32 = device.GetChip().ReadRegister(0x90120080u);
			map.Register33 = device.GetChip().ReadRegister(0x90120084u);
			map.Register34 = device.GetChip().ReadRegister(0x90120088u);
			map.Register35 = device.GetChip().ReadRegister(0x9012008Cu);
			map.Register36 = device.GetChip().ReadRegister(0x90120090u);
			map.Register37 = device.GetChip().ReadRegister(0x90120094u);
			map.Register38 = device.GetChip().ReadRegister(0x90120098u);
			map.Register39 = device.GetChip().ReadRegister(0x9012009Cu);
			map.Register40 = device.GetChip().ReadRegister(0x901200A0u);
			map.Register41 = device.GetChip().ReadRegister(0x901200A4u);
			map.Register42 = device.GetChip().ReadRegister(0x901200A8u);
			map.Register43 = device.GetChip().ReadRegister(0x901200ACu);
			map.Register44 = device.GetChip().ReadRegister(0x901200B0u);
			map.Register45 = device.GetChip().ReadRegister(0x901200B4u);
			map.Register46 = device.GetChip().ReadRegister(0x901200B8u);
			map.Register47 = device.GetChip().ReadRegister(0x901200BCu);
			map.Register48 = device.GetChip().ReadRegister(0x901200C0u);
			map.Register49 = device.GetChip().ReadRegister(0x901200C4u);
			map.Register50 = device.GetChip().ReadRegister(0x901200C8u);
			map.Register51 = device.GetChip().ReadRegister(0x901200CCu);
			map.Register52 = device.GetChip().ReadRegister(0x901200D0u);
			map.Register53 = device.GetChip().ReadRegister(0x901200D4u);
			map.Register54 = device.GetChip().ReadRegister(0x901200D8u);
			map.Register55 = device.GetChip().ReadRegister(0x901200DCu);
			map.Register56 = device.GetChip().ReadRegister(0x901200E0u);
			map.Register57 = device.GetChip().ReadRegister(0x901200E4u);
			map.Register58 = device.GetChip().ReadRegister(0x901200E8u);
			map.Register59 = device.GetChip().ReadRegister(0x901200ECu);
			map.Register60 = device.GetChip().ReadRegister(0x901200F0u);
			map.Register61 = device.GetChip().ReadRegister(0x901200F4u);
			map.Register62 = device.GetChip().ReadRegister(0x901200F8u);
			map.Register63 = device.GetChip().ReadRegister(0x901200FCu);
			// 0x90120100 is offset 256 = 64 × 4, matching the field number.
			map.Register64 = device.GetChip().ReadRegister(0x90120100u);
			map.Register65 = device.GetChip().ReadRegister(0x90120104u);
			map.Register66 = device.GetChip().ReadRegister(0x90120108u);
			map.Register67 = device.GetChip().ReadRegister(0x9012010Cu);
			map.Register68 = device.GetChip().ReadRegister(0x90120110u);
			map.Register69 = device.GetChip().ReadRegister(0x90120114u);
			map.Register70 = device.GetChip().ReadRegister(0x90120118u);
			map.Register71 = device.GetChip().ReadRegister(0x9012011Cu);
			map.Register72 = device.GetChip().ReadRegister(0x90120120u);
			map.Register73 = device.GetChip().ReadRegister(0x90120124u);
			map.Register74 = device.GetChip().ReadRegister(0x90120128u);
			map.Register75 = device.GetChip().ReadRegister(0x9012012Cu);
			map.Register76 = device.GetChip().ReadRegister(0x90120130u);
			map.Register77 = device.GetChip().ReadRegister(0x90120134u);
			map.Register78 = device.GetChip().ReadRegister(0x90120138u);
			map.Register79 = device.GetChip().ReadRegister(0x9012013Cu);
			map.Register80 = device.GetChip().ReadRegister(0x90120140u);
			map.Register81 = device.GetChip().ReadRegister(0x90120144u);
			map.Register82 = device.GetChip().ReadRegister(0x90120148u);
			map.Register83 = device.GetChip().ReadRegister(0x9012014Cu);
			map.Register84 = device.GetChip().ReadRegister(0x90120150u);
			map.Register85 = device.GetChip().ReadRegister(0x90120154u);
			map.Register86 = device.GetChip().ReadRegister(0x90120158u);
			map.Register87 = device.GetChip().ReadRegister(0x9012015Cu);
			map.Register88 = device.GetChip().ReadRegister(0x90120160u);
			map.Register89 = device.GetChip().ReadRegister(0x90120164u);
			map.Register90 = device.GetChip().ReadRegister(0x90120168u);
			map.Register91 = device.GetChip().ReadRegister(0x9012016Cu);
			// The address steps from 0x9012016C to 0x90120174 here, in line with the field
			// numbering.
			map.Register93 = device.GetChip().ReadRegister(0x90120174u);
			map.Register94 = device.GetChip().ReadRegister(0x90120178u);
			// The address steps past 0x9012017C here in the same way.
			map.Register96 = device.GetChip().ReadRegister(0x90120180u);
			map.Register97 = device.GetChip().ReadRegister(0x90120184u);
			map.Register98 = device.GetChip().ReadRegister(0x90120188u);
			map.Register99 = device.GetChip().ReadRegister(0x9012018Cu);
			map.Register100 = device.GetChip().ReadRegister(0x90120190u);
			map.Register101 = device.GetChip().ReadRegister(0x90120194u);
			map.Register102 = device.GetChip().ReadRegister(0x90120198u);
			map.Register103 = device.GetChip().ReadRegister(0x9012019Cu);
			map.Register104 = device.GetChip().ReadRegister(0x901201A0u);
			map.Register105 = device.GetChip().ReadRegister(0x901201A4u);
			map.Register106 = device.GetChip().ReadRegister(0x901201A8u);
			// The last read, at offset 0x1AC.
			map.Register107 = device.GetChip().ReadRegister(0x901201ACu);
			// The map is returned only after every read has finished.
			return map;
		}
	}
}
