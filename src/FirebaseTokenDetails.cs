/*
 * Serializable pair of a refresh token and its refresh time.
 */
using System;

namespace MeldeRix
{
    [Serializable]
    public class FirebaseTokenDetails
    {
        public DateTime FirebaseRefreshTime;
        public string RefreshToken;
    }
}
