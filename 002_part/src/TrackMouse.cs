/*
 * Declares two plain data structs: an integer width/height pair, and a record holding a size,
 * flags, a window handle and a hover time.
 */
using System;

internal struct SIZE
{
    public int cx;
    public int cy;
}

internal struct TRACKMOUSEEVENTS
{
    public uint cbSize;
    public uint dwFlags;
    public IntPtr hWnd;
    public uint dwHoverTime;
}
