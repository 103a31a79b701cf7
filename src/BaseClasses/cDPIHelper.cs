using System;
using System.Drawing;

namespace MeldeRix.BaseClasses
{
    public static class cDPIHelper
    {
        /// <summary>
        /// A font size in points, scaled from 96 DPI to the screen's DPI.
        /// </summary>
        public static float GetDPIDependentSize(double dSize)
        {
            try
            {
                using (Graphics oGraphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (float)(dSize * 96.0 / oGraphics.DpiX);
                }
            }
            catch (Exception)
            {
                return (float)dSize;
            }
        }
    }
}
