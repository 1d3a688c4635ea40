/*
 * Byte constants for the code range 0 to 255, nine command codes and three status codes.
 */
namespace Calibration
{
	public static class DeviceConstants
	{
		public static readonly byte MinimumCode = 0;

		public static readonly byte MaximumCode = 255;

		public static class CommandCodes
		{
			public static readonly byte CodeOne = 1;

			public static readonly byte CodeTwo = 2;

			public static readonly byte CodeThree = 3;

			public static readonly byte CodeFour = 4;

			public static readonly byte CodeFive = 5;

			public static readonly byte CodeSix = 6;

			public static readonly byte CodeSeven = 7;

			public static readonly byte CodeFourteen = 14;

			public static readonly byte CodeFifteen = 15;
		}

		public static class StatusCodes
		{
			/// <summary>
			/// These are static readonly and not const, so they cannot be used as switch case
			/// labels.
			/// </summary>
			public static readonly byte StatusOk = 32;

			public static readonly byte StatusBusy = 33;

			public static readonly byte StatusFault = 34;
		}
	}
}
