using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using System;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// Shared helpers reached through the one instance I().
    /// </summary>
    public class CommonSet
    {
        private static readonly CommonSet oInstance = new CommonSet();

        public static CommonSet I()
        {
            return oInstance;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        public void ExecuteCustomMethodOnUi(Action oAction)
        {
            try
            {
                cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, oAction);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ExecuteCustomMethodOnUi", ex);
            }
        }
    }
}
