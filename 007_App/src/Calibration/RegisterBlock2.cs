/*
 * Takes a one-time snapshot of 106 32-bit registers from the controller into named public fields.
 * The snapshot covers a span that starts at 2417098752 and ends at 2417099180, going in steps of
 * 4. Two words inside that span are not read. The values do not follow the device after the read,
 * so a fresh state needs a new ReadRegisters call.
 */
using ConfigFiles;

namespace Calibration
{
	/// <summary>
	/// Holds plain uint fields and no behavior apart from its factory, so callers can read and
	/// change any field freely.
	/// </summary>
	internal class RegisterBlock2
	{
		/// <summary>
		/// The private constructor makes ReadRegisters the only way to get an instance, so every
		/// instance starts as a device snapshot.
		/// </summary>
		private RegisterBlock2()
		{
		}

		/// <summary>
		/// controller.aN() is called again for each of the 106 reads, with no caching between them.
		/// The reads are not checked or retried, so a failing ReadRegister surfaces to the caller
		/// and no block is returned.
		/// </summary>
		public static RegisterBlock2 ReadRegisters(ll controller)
		{
			// Object initializer assignments run in the order written, so the registers are read
			// in ascending address order. Each field name's hex suffix rises by 4 together with
			// its address.
			return new RegisterBlock2
			{
				Register120000 = controller.aN().ReadRegister(2417098752U),
				Register120004 = controller.aN().ReadRegister(2417098756U),
				Register120008 = controller.aN().ReadRegister(2417098760U),
				Register12000C = controller.aN().ReadRegister(2417098764U),
				Register120010 = controller.aN().ReadRegister(2417098768U),
				Register120014 = controller.aN().ReadRegister(2417098772U),
				Register120018 = controller.aN().ReadRegister(2417098776U),
				Register12001C = controller.aN().ReadRegister(2417098780U),
				Register120020 = controller.aN().ReadRegister(2417098784U),
				Register120024 = controller.aN().ReadRegister(2417098788U),
				Register120028 = controller.aN().ReadRegister(2417098792U),
				Register12002C = controller.aN().ReadRegister(2417098796U),
				Register120030 = controller.aN().ReadRegister(2417098800U),
				Register120034 = controller.aN().ReadRegister(2417098804U),
				Register120038 = controller.aN().ReadRegister(2417098808U),
				Register12003C = controller.aN().ReadRegister(2417098812U),
				Register120040 = controller.aN().ReadRegister(2417098816U),
				Register120044 = controller.aN().ReadRegister(2417098820U),
				Register120048 = controller.aN().ReadRegister(2417098824U),
				Register12004C = controller.aN().ReadRegister(2417098828U),
				Register120050 = controller.aN().ReadRegister(2417098832U),
				Register120054 = controller.aN().ReadRegister(2417098836U),
				Register120058 = controller.aN().ReadRegister(2417098840U),
				Register12005C = controller.aN().ReadRegister(2417098844U),
				Register120060 = controller.aN().ReadRegister(2417098848U),
				Register120064 = controller.aN().ReadRegister(2417098852U),
				Register120068 = controller.aN().ReadRegister(2417098856U),
				Register12006C = controller.aN().ReadRegister(2417098860U),
				Register120070 = controller.aN().ReadRegister(2417098864U),
				Register120074 = controller.aN().ReadRegister(2417098868U),
				Register120078 = controller.aN().ReadRegister(2417098872U),
				Register12007C = controller.aN().ReadRegister(2417098876U),
				Register120080 = controller.aN().ReadRegister(2417098880U),
				Register120084 = controller.aN().ReadRegister(2417098884U),
				Register120088 = controller.aN().ReadRegister(2417098888U),
				Register12008C = controller.aN().ReadRegister(2417098892U),
				Register120090 = controller.aN().ReadRegister(2417098896U),
				Register120094 = controller.aN().ReadRegister(2417098900U),
				Register120098 = controller.aN().ReadRegister(2417098904U),
				Register12009C = controller.aN().ReadRegister(2417098908U),
				Register1200A0 = controller.aN().ReadRegister(2417098912U),
				Register1200A4 = controller.aN().ReadRegister(2417098916U),
				Register1200A8 = controller.aN().ReadRegister(2417098920U),
				Register1200AC = controller.aN().ReadRegister(2417098924U),
				Register1200B0 = controller.aN().ReadRegister(2417098928U),
				Register1200B4 = controller.aN().ReadRegister(2417098932U),
				Register1200B8 = controller.aN().ReadRegister(2417098936U),
				Register1200BC = controller.aN().ReadRegister(2417098940U),
				Register1200C0 = controller.aN().ReadRegister(2417098944U),
				Register1200C4 = controller.aN().ReadRegister(2417098948U),
				Register1200C8 = controller.aN().ReadRegister(2417098952U),
				Register1200CC = controller.aN().ReadRegister(2417098956U),
				Register1200D0 = controller.aN().ReadRegister(2417098960U),
				Register1200D4 = controller.aN().ReadRegister(2417098964U),
				Register1200D8 = controller.aN().ReadRegister(2417098968U),
				Register1200DC = controller.aN().ReadRegister(2417098972U),
				Register1200E0 = controller.aN().ReadRegister(2417098976U),
				Register1200E4 = controller.aN().ReadRegister(2417098980U),
				Register1200E8 = controller.aN().ReadRegister(2417098984U),
				Register1200EC = controller.aN().ReadRegister(2417098988U),
				Register1200F0 = controller.aN().ReadRegister(2417098992U),
				Register1200F4 = controller.aN().ReadRegister(2417098996U),
				Register1200F8 = controller.aN().ReadRegister(2417099000U),
				Register1200FC = controller.aN().ReadRegister(2417099004U),
				Register120100 = controller.aN().ReadRegister(2417099008U),
				Register120104 = controller.aN().ReadRegister(2417099012U),
				Register120108 = controller.aN().ReadRegister(2417099016U),
				Register12010C = controller.aN().ReadRegister(2417099020U),
				Register120110 = controller.aN().ReadRegister(2417099024U),
				Register120114 = controller.aN().ReadRegister(2417099028U),
				Register120118 = controller.aN().ReadRegister(2417099032U),
				Register12011C = controller.aN().ReadRegister(2417099036U),
				Register120120 = controller.aN().ReadRegister(2417099040U),
				Register120124 = controller.aN().ReadRegister(2417099044U),
				Register120128 = controller.aN().ReadRegister(2417099048U),
				Register12012C = controller.aN().ReadRegister(2417099052U),
				Register120130 = controller.aN().ReadRegister(2417099056U),
				Register120134 = controller.aN().ReadRegister(2417099060U),
				Register120138 = controller.aN().ReadRegister(2417099064U),
				Register12013C = controller.aN().ReadRegister(2417099068U),
				Register120140 = controller.aN().ReadRegister(2417099072U),
				Register120144 = controller.aN().ReadRegister(2417099076U),
				Register120148 = controller.aN().ReadRegister(2417099080U),
				Register12014C = controller.aN().ReadRegister(2417099084U),
				Register120150 = controller.aN().ReadRegister(2417099088U),
				Register120154 = controller.aN().ReadRegister(2417099092U),
				Register120158 = controller.aN().ReadRegister(2417099096U),
				Register12015C = controller.aN().ReadRegister(2417099100U),
				Register120160 = controller.aN().ReadRegister(2417099104U),
				Register120164 = controller.aN().ReadRegister(2417099108U),
				Register120168 = controller.aN().ReadRegister(2417099112U),
				Register12016C = controller.aN().ReadRegister(2417099116U),
				Register120174 = controller.aN().ReadRegister(2417099124U),
				Register120178 = controller.aN().ReadRegister(2417099128U),
				Register120180 = controller.aN().ReadRegister(2417099136U),
				Register120184 = controller.aN().ReadRegister(2417099140U),
				Register120188 = controller.aN().ReadRegister(2417099144U),
				Register12018C = controller.aN().ReadRegister(2417099148U),
				Register120190 = controller.aN().ReadRegister(2417099152U),
				Register120194 = controller.aN().ReadRegister(2417099156U),
				Register120198 = controller.aN().ReadRegister(2417099160U),
				Register12019C = controller.aN().ReadRegister(2417099164U),
				Register1201A0 = controller.aN().ReadRegister(2417099168U),
				Register1201A4 = controller.aN().ReadRegister(2417099172U),
				Register1201A8 = controller.aN().ReadRegister(2417099176U),
				Register1201AC = controller.aN().ReadRegister(2417099180U)
			};
		}

		/// <summary>
		/// The first word of the snapshot, read from 2417098752. It keeps the value ReadRegister
		/// returned at that moment.
		/// </summary>
		public uint Register120000;

		public uint Register120004;

		public uint Register120008;

		public uint Register12000C;

		public uint Register120010;

		public uint Register120014;

		public uint Register120018;

		public uint Register12001C;

		public uint Register120020;

		public uint Register120024;

		public uint Register120028;

		public uint Register12002C;

		public uint Register120030;

		public uint Register120034;

		public uint Register120038;

		public uint Register12003C;

		public uint Register120040;

		public uint Register120044;

		public uint Register120048;

		public uint Register12004C;

		public uint Register120050;

		public uint Register120054;

		public uint Register120058;

		public uint Register12005C;

		public uint Register120060;

		public uint Register120064;

		public uint Register120068;

		public uint Register12006C;

		public uint Register120070;

		public uint Register120074;

		public uint Register120078;

		public uint Register12007C;

		public uint Register120080;

		public uint Register120084;

		public uint Register120088;

		public uint Register12008C;

		public uint Register120090;

		public uint Register120094;

		public uint Register120098;

		public uint Register12009C;

		public uint Register1200A0;

		public uint Register1200A4;

		public uint Register1200A8;

		public uint Register1200AC;

		public uint Register1200B0;

		public uint Register1200B4;

		public uint Register1200B8;

		public uint Register1200BC;

		public uint Register1200C0;

		public uint Register1200C4;

		public uint Register1200C8;

		public uint Register1200CC;

		public uint Register1200D0;

		public uint Register1200D4;

		public uint Register1200D8;

		public uint Register1200DC;

		public uint Register1200E0;

		public uint Register1200E4;

		public uint Register1200E8;

		public uint Register1200EC;

		public uint Register1200F0;

		public uint Register1200F4;

		public uint Register1200F8;

		public uint Register1200FC;

		/// <summary>
		/// The 65th word, read from 2417099008, which is 256 bytes past the first address.
		/// </summary>
		public uint Register120100;

		public uint Register120104;

		public uint Register120108;

		public uint Register12010C;

		public uint Register120110;

		public uint Register120114;

		public uint Register120118;

		public uint Register12011C;

		public uint Register120120;

		public uint Register120124;

		public uint Register120128;

		public uint Register12012C;

		public uint Register120130;

		public uint Register120134;

		public uint Register120138;

		public uint Register12013C;

		public uint Register120140;

		public uint Register120144;

		public uint Register120148;

		public uint Register12014C;

		public uint Register120150;

		public uint Register120154;

		public uint Register120158;

		public uint Register12015C;

		public uint Register120160;

		public uint Register120164;

		public uint Register120168;

		/// <summary>
		/// Read from 2417099116, this is the last of 92 consecutive words; the word at 2417099120
		/// is not read.
		/// </summary>
		public uint Register12016C;

		/// <summary>
		/// Register120174 and Register120178 form a two-word run starting at 2417099124, and the
		/// word at 2417099132 after them is not read.
		/// </summary>
		public uint Register120174;

		public uint Register120178;

		/// <summary>
		/// From here up to Register1201AC the reads are consecutive again, twelve words starting at
		/// 2417099136.
		/// </summary>
		public uint Register120180;

		public uint Register120184;

		public uint Register120188;

		public uint Register12018C;

		public uint Register120190;

		public uint Register120194;

		public uint Register120198;

		public uint Register12019C;

		public uint Register1201A0;

		public uint Register1201A4;

		public uint Register1201A8;

		/// <summary>
		/// The last word, read from 2417099180, 428 bytes past the first address. A field added
		/// after it stays 0 unless ReadRegisters also assigns it.
		/// </summary>
		public uint Register1201AC;
	}
}
