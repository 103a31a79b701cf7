/*
 * Holds constant keys, default tracking values and user-facing messages used across the engine.
 */
namespace MeldeRix.Engine.Base
{
    public static class Constants
    {
        /// <summary>
        /// The status key of the call service's replies (the force-end of a call).
        /// </summary>
        public const string keyCode = "StatusCode";

        /// <summary>
        /// Default utm_source, utm_campaign-style and utm_medium values plus a pixel value, kept as
        /// one group of tracking parameters.
        /// </summary>
        public static class global
        {
            public const string DEFAULT_UTM_SOURCE = "desktop";
            public const string DEFAULT_UTM_CAM = "expert";
            public const string DEFAULT_UTM_MEDIUM = "windows";
            /// <summary>
            /// Left as an empty string.
            /// </summary>
            public const string DEFAULT_PIXEL = "";
        }
    }

    public static class cCloudConstants
    {
        public const string msgNotAutorized = "You are not authorized. Please login again.";
    }

    public static class AppMessages
    {
        public const string InternetNetNotConnected = "No internet connection. Please check your network and try again.";
    }
}
