/*
 * Holds one object per process for the signed-in account: its profile and rates, its tokens with
 * their expiry times, and the fields of the chat or invite currently in progress.
 * GlobalObjects.usr holds this object. GetUploadingFileName builds upload file names from
 * PsychicId and DeviceId.
 */
using System;

namespace MeldeRix.Engine.Base
{
    /// <summary>
    /// The signed-in expert and the chat or invite in hand.
    /// </summary>
    public class UserDetails
    {
        #region Account
        public string EmailId = "";
        public int PsychicId;
        public string DisplayName = "";
        public string Slug = "";
        public string PsychicCategory = "";
        public int DeviceId;
        public int IsTest;
        public int UserLogin;
        public string AppVersion = "";
        public double ChargePerMin;
        public double RegularRate;
        #endregion

        #region Tokens
        public string AccessToken = "";
        /// <summary>
        /// Until it is set, this DateTime holds its default, DateTime.MinValue.
        /// GlobalObjects.ToCustomDate writes that value as "".
        /// </summary>
        public DateTime AccessTokenExpiry;
        public string RefreshAccessToken = "";
        public DateTime RefreshAccessTokenExpiry;
        public string FirebaseToken = "";
        public DateTime FirebaseTokenExpiry;
        public DateTime FireBaseTokenRefreshTime;
        #endregion

        #region Chat and invite
        public string roomId = "";
        public string NewRoomid = "";
        public string ChatId = "";
        public string InviteId = "";
        public string FromClientId = "";
        public string ClNameInvite = "";
        public string PrefId = "";
        public decimal InviteBalance;
        public double ClientBalance;
        public double DispCharge;
        public double ForexRate;
        public int ForexRateCurrencyId;
        public int UserCurrencyId;
        public double UserCurrencyRate;
        public int CustomerChatTime;
        /// <summary>
        /// A string starting at "0", unlike the numeric balance and charge fields around it.
        /// </summary>
        public string PaidTime = "0";
        public int ChatFlag;
        public int ChatSummaryCode;
        public int ClChargeUpdate;
        public int FlgClientStatus;
        public bool IsClientWentOffline;
        public int InternetGone;
        public string AttFileName = "";
        #endregion
    }
}
