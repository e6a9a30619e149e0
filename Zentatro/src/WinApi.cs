using System;
using System.Runtime.InteropServices;

namespace Zentatro
{
    /// <summary>
    /// The user32 calls of the pop-ups.
    /// </summary>
    internal static class WinApi
    {
        [DllImport("user32.dll")]
        public static extern bool AnimateWindow(IntPtr hWnd, int time, int flags);
    }
}
