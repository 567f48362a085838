/*
 * Extension method giving the Android integer for an AdOrientation: Vertical maps to 1, Horizontal
 * to 2, and any other value throws NotSupportedException.
 */
using System;

namespace ByteDance.Union
{
    static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical: return 1;
                case AdOrientation.Horizontal: return 2;
                default: throw new NotSupportedException($"Unknown AdOrientation: {orientation}");
            }
        }
    }
}
