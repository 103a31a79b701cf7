/*
 * Serializable holder for a signed-in expert's credentials, access, refresh and Firebase tokens
 * with their expiries, charge rate, device and profile fields.
 */
using MeldeRix.Engine.Base;
using System;

namespace MeldeRix.Models
{
    [Serializable]
    public class LoginDetails
    {
        public string UserId;
        public string Password;
        public string FirebaseToken;
        public string AccessToken;
        public string RefreshAccessToken;
        public DateTime AccessTokenExpiry;
        public DateTime RefreshAccessTokenExpiry;
        public double ChargePerMin;
        public int PsychicId;
        public bool IsTest;
        public DateTime FirebaseTokenExpiry;
        public string Slug;
        public int DeviceId;
        /// <summary>
        /// These two fields start as empty strings, while the other string fields start as null.
        /// </summary>
        public string DisplayName = "";
        public string PsychicCategory = "";
    }
}
