/*
 * Frees memory on demand: it forces a full garbage collection, lets finalizers run, then on
 * NT-family Windows trims the process working set.
 */
using MeldeRix.Engine.Base;
using System;

namespace MeldeRix.Engine.Utility
{
    public static class MemoryManagement
    {
        /// <summary>
        /// Collects garbage and hands the working set back to Windows.
        /// </summary>
        public static void FlushMemory()
        {
            try
            {
                GC.Collect();
                // Waiting lets finalizers release their objects before the trim.
                GC.WaitForPendingFinalizers();
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    // Passing -1 for both sizes asks Windows to take as many pages as it can out
                    // of the working set.
                    MeldeRix.BaseClasses.cWindowsUtils.MoveToForeground.SetProcessWorkingSetSize(MeldeRix.BaseClasses.cWindowsUtils.MoveToForeground.GetCurrentProcess(), -1, -1);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("FlushMemory", ex);
            }
        }
    }
}
