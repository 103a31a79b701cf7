using System;

namespace MeldeRix.BaseClasses
{
    /// <summary>
    /// Reads the service's Unix times (seconds, as GlobalObjects.ToUnixTime writes them).
    /// </summary>
    public class UnixDateTimeConvertor
    {
        public DateTime ReadJson(long lUnixTime)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(lUnixTime);
        }
    }
}
