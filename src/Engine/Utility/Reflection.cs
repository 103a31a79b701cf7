using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// Names the running method for log lines.
    /// </summary>
    public static class Reflection
    {
        /// <summary>
        /// The name of the method that calls this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod()
        {
            return new StackFrame(1).GetMethod().Name;
        }
    }
}
