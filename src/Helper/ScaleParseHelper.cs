/*
 * Reads the cursor from user32 and rescales it by the desktop DPI into WPF units.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObnoRel.Helper
{
    public static class ScaleParseHelper
    {
        /// <summary>
        /// Sequential layout matches the two-int POINT that GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// The cursor position in WPF units: screen pixels divided by the system DPI scale.
        /// </summary>
        public static void getMouseCursorPosition(out System.Windows.Point point)
        {
            GetCursorPos(out POINT cursor);
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                // At 144 DPI, a cursor at pixel 300 gives 300 * 96 / 144 = 200 units.
                point = new System.Windows.Point(cursor.X * 96.0 / graphics.DpiX, cursor.Y * 96.0 / graphics.DpiY);
            }
        }
    }
}
