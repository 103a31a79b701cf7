using System;
using System.Windows.Threading;

namespace MeldeRix.BaseClasses
{
    public static class cUIThread
    {
        /// <summary>
        /// Runs the action on the dispatcher's thread and waits for it, so the caller can read
        /// what the action sets; inline when already on that thread.
        /// </summary>
        public static void UIThread(Dispatcher oDispatcher, Action oAction)
        {
            if (oDispatcher == null || oDispatcher.CheckAccess())
            {
                oAction();
            }
            else
            {
                oDispatcher.Invoke(oAction);
            }
        }
    }
}
