/*
 * Declares two delegate signatures: one taking two strings, one taking a window handle.
 */
using System;

namespace ClientLib.exe
{
    public delegate void InvokeTwoPrMethod(string exe, string prm);
    public delegate void InvokeSwtWindow(IntPtr win);
}
