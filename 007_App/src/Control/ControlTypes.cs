/*
 * Defines touch value types: event, phase, axis, zone, button and layout enums, an input-mode enum
 * whose Description attributes give display text, a bit-flag capability set and an eight-cell
 * generic grid.
 */
using System.ComponentModel;

namespace Control
{
    internal struct TouchState
    {
        public bool IsDown;
    }

    [System.Flags]
    internal enum TouchCapabilities : uint
    {
        Pressure = 16u,
        Position = 1u,
        Size = 2u,
        /// <summary>
        /// AllBits equals uint.MaxValue, so it contains every other member and HasFlag on it is
        /// true for each of them.
        /// </summary>
        AllBits = 4294967295u,
    }

    public enum TouchPhase : int
    {
        Begin = 0,
        Move = 1,
        End = 2,
    }

    public enum TouchInputMode : byte
    {
        [Description("Mouse")]
        Mouse = 0,
        [Description("Single Input (Single Touch or Stylus)")]
        SingleTouch = 1,
        [Description("Multiple Input")]
        MultiTouch = 2,
        [Description("Adaptive")]
        Adaptive = 3,
        /// <summary>
        /// Invalid is 255, well past Adaptive (3), so the valid modes stay 0 through 3.
        /// </summary>
        [Description("INVALID")]
        Invalid = 255,
    }

    public enum TouchZone : int
    {
        Outside = -1,
        Zero = 0,
        Inside = 1,
        Edge = 2,
        Corner = 3,
        Overflow = 4,
        Extra = 5,
    }

    internal enum TouchMagic : byte
    {
        Signature = 180,
    }

    public enum TouchSource : byte
    {
        Hardware = 0,
        Software = 1,
    }

    /// <summary>
    /// Eight named fields instead of an array, so copying the struct copies all eight values with
    /// no shared array.
    /// </summary>
    public struct TouchGrid<T>
    {
        public T Cell1;
        public T Cell2;
        public T Cell3;
        public T Cell4;
        public T Cell5;
        public T Cell6;
        public T Cell7;
        public T Cell8;
    }

    internal enum TouchFlags : byte
    {
        Down = 1,
        Up = 2,
        /// <summary>
        /// Move is 3, the same bits as Down | Up, so a bitwise test for Down also matches Move.
        /// </summary>
        Move = 3,
        Hold = 4,
        Edge = 16,
        Pressure = 32,
    }

    public enum TouchLayout : int
    {
        Single = 0,
        Dual = 1,
    }

    public enum TouchButton : int
    {
        Left = 0,
        Right = 1,
        Middle = 2,
        Back = 3,
        Forward = 4,
    }

    internal delegate void TouchMessageHandler(string message);

    public enum TouchEvent : int
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Tap = 3,
        Hold = 4,
        Swipe = 5,
        Cancel = 6,
    }

    public enum TouchAxis : int
    {
        Unknown = -1,
        X = 0,
        Y = 1,
        Z = 2,
        W = 3,
    }
}
