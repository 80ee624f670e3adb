using System;

namespace Bralerio.Shared.VMGold.WM
{
    public static class CommonLibrary
    {
        /// <summary>
        /// The value as a number rounded to 3 decimal places.
        /// </summary>
        public static double ScaleUpto3(object value)
        {
            return Math.Round(Convert.ToDouble(value), 3);
        }
    }
}
