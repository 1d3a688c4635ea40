/*
 * Holds a read-only pair: a uint Id and an int Index.
 */
using System;

namespace Capture
{
	class FrameHandle
	{
		public uint Id { get; private set; }
		public int Index { get; private set; }

		public FrameHandle( uint id, int index )
		{
			Id = id;
			Index = index;
		}
	}


}
