/*
 * Keeps process-wide chat figures in mutable static fields, so there is only ever one set of
 * values and any code can read or overwrite it. paidMinutes and both timestamps have no
 * initializer, so they start at 0 and DateTime.MinValue.
 */
using System;

namespace MeldeRix
{
    public static class ChatSummary
    {
        public static int ClientId = 0;
        public static string ClientName = string.Empty;
        public static string userDisplayName = string.Empty;
        public static double chargePerMinute = 0.0;
        public static double chargePaid = 0.0;
        public static int endReason = 0;
        public static int freeMinutes = 0;
        public static int paidMinutes;
        public static int freeMinConsumed = 0;
        public static DateTime beginTimestamp;
        public static DateTime endTimestamp;
        
        public static int UserCurrencyId = 0;
        public static double UserCurrencyRate = 0;
        public static double ExpertEarning = 0;
        
    }
}
