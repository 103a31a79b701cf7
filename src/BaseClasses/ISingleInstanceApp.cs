using System.Collections.Generic;

namespace MeldeRix.BaseClasses
{
    /// <summary>
    /// This application is single-instance.  If an attempt is made to start a new instance,
    /// The original instance is activated instead, and the arguments that were passed to the
    /// new instance are passed to the original instance in the call to SignalExternalCommandLineArgs.
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// Gets called when the application is being re-activated.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
