/*
 * Keeps a local SQLite record of a user's online status and of chat, notification and call
 * activity. The constructor creates the "UserStatus" database file in the program's main directory
 * if it is missing, runs the embedded schema script and closes the connection again. All later
 * reads and writes go through the one cSQliteCore instance it stores. Each write method builds an
 * INSERT by string concatenation, passes free text through EscapeSql and stamps the row with a
 * date string from GlobalObjects.ToCustomDate. It returns the count reported by InsertData, or 0
 * after logging an exception.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;

namespace MeldeRix.Engine
{
    /// <summary>
    /// Both the status history (UserData) and the three activity logs live in the same database
    /// file, so every method shares one connection wrapper.
    /// </summary>
    public class cUserStatus
    {
        #region "Global Declaration"
        /// <summary>
        /// Assigned once in the constructor and reused by every method; the constructor closes its
        /// connection before returning.
        /// </summary>
        private readonly cSQliteCore oDbfConnection;
        #endregion

        #region "Default Constructor"
        /// <summary>
        /// Failures anywhere in setup are logged, not thrown, so the object is still constructed
        /// and later calls report their own errors through their catch blocks.
        /// </summary>
        public cUserStatus()
        {
            try
            {
                oDbfConnection = new cSQliteCore();
                var dbpath = Path.Combine(GlobalObjects.GetMainDirectoryPath(), "UserStatus");
                // CreateFile is only called for a missing file, so existing status and activity
                // rows are kept across runs.
                if (!File.Exists(dbpath))
                {
                    SQLiteConnection.CreateFile(dbpath);
                }

                oDbfConnection.CreateConnection(dbpath, true, true, "", "");
                // The schema script and GetSchema below need an open connection, so it is opened
                // here if CreateConnection left it closed.
                if (oDbfConnection.DatabaseConnection.State == ConnectionState.Closed)
                    oDbfConnection.DatabaseConnection.Open();
                // The schema shipped with the program (Engine\Sql\UserStatus.sql) creates the
                // tables that are missing, so the checks below find all four.
                using (StreamReader oSchemaReader = new StreamReader(typeof(cUserStatus).Assembly.GetManifestResourceStream("MeldeRix.Engine.Sql.UserStatus.sql")))
                {
                    oDbfConnection.deleteData(oSchemaReader.ReadToEnd());
                }
                if (oDbfConnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME = '" + "ChatActivity" + "'").Length == 0)
                {
                    oDbfConnection.deleteData("Drop table ChatActivity");
                    oDbfConnection.DatabaseConnection.Close();
                    oDbfConnection.DatabaseConnection.Open();
                }
                if (oDbfConnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME = '" + "NotificationActivity" + "'").Length == 0)
                {
                    oDbfConnection.deleteData("Drop table NotificationActivity");
                    oDbfConnection.DatabaseConnection.Close();
                    oDbfConnection.DatabaseConnection.Open();
                }
                if (oDbfConnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME = '" + "CallActivity" + "'").Length == 0)
                {
                    oDbfConnection.deleteData("Drop table CallActivity");
                    oDbfConnection.DatabaseConnection.Close();
                    oDbfConnection.DatabaseConnection.Open();
                }
                if (oDbfConnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME = '" + "UserData" + "'").Length == 0)
                {
                    oDbfConnection.deleteData("Drop table UserData");
                }

                // Setup ends with the connection closed.
                if (oDbfConnection.DatabaseConnection.State == ConnectionState.Open)
                {
                    oDbfConnection.DatabaseConnection.Close();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("cUserStatus.cs_cUserStatus", ex);
            }

        }
        #endregion

        #region "Database Methods"

        /// <summary>
        /// Doubles every single quote so the value stays inside a single-quoted SQL literal: O'Neil
        /// becomes O''Neil. Null comes back as null, and concatenating null adds nothing, so a null
        /// argument is written as the empty literal ''.
        /// </summary>
        private static string EscapeSql(String sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Appends a new status row instead of updating one, so UserData holds a history that
        /// GetOnlineStatusLocalDB reads newest-first.
        /// </summary>
        public int InsertUserData(int PsychicId, cAppEnums.OnlineStatus oOnlineStatus, String Reason)
        {
            var nRowsInserted = 0;
            try
            {
                // The creation time comes from the UTC clock, not from the server date used by the
                // activity methods.
                string sDateNow = GlobalObjects.ToCustomDate(DateTime.UtcNow);


                // The status is stored as the enum's integer value, which GetOnlineStatusLocalDB
                // converts back. The proxyIP column always gets the fixed text 0.0.0.0.
                nRowsInserted = oDbfConnection.InsertData("Insert Into UserData(PsychicId,creationTime,OnlineStatus,Reason,proxyIP) values(" + PsychicId + ", '" + sDateNow + "'," + ((int)oOnlineStatus) + ",'" + EscapeSql(Reason) + "','0.0.0.0')");

                if (nRowsInserted == 1)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(String.Format("cUserStatus.InsertUserData >> User Set Online Status Off App " + oOnlineStatus, new object[0]));
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(String.Format("cUserStatus.InsertUserData >> Insert Operation Failed " + oOnlineStatus, new object[0]));
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("cUserStatus.InsertUserData", ex);
            }
            // Returns 0 when InsertData throws, because nRowsInserted keeps its initial value.
            return nRowsInserted;
        }

        /// <summary>
        /// Returns the status from the UserData row with the highest Id for this user. For example,
        /// rows Id 3 with status 1 and Id 7 with status 0 give (OnlineStatus)0. It returns
        /// Unavailable when the user has no rows or the query throws.
        /// </summary>
        public cAppEnums.OnlineStatus GetOnlineStatusLocalDB(int PsychicId)
        {
            cAppEnums.OnlineStatus oOnlineStatus = cAppEnums.OnlineStatus.Unavailable;

            try
            {
                DataSet dsData = oDbfConnection.SelectCommand("Select OnlineStatus From UserData Where PsychicId= " + PsychicId + " Order by Id desc Limit 1");

                if (dsData.Tables[0].Rows.Count > 0)
                {
                    // Convert.ToInt32 accepts whatever numeric type the provider returns for the
                    // column before the cast to the enum.
                    oOnlineStatus = (cAppEnums.OnlineStatus)Convert.ToInt32(dsData.Tables[0].Rows[0]["OnlineStatus"]);
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("InsertUserData", ex);
            }
            return oOnlineStatus;
        }

        /// <summary>
        /// Logs one chat invitation outcome. ResponceType is stored as the enum's name text, not
        /// its number, so readers must parse names.
        /// </summary>
        public int SaveChatActivity(int PsychicId, String RequestTime, String ResponseTime, int ChatAcceptInSeconds, cAppEnums.eInviteNotifierResult ResponceType, string RoomId, string UserId)
        {
            var nRowsInserted = 0;
            try
            {
                // Prefers the server's current date. If formatting yields null or empty, it falls
                // back to the local clock.
                string sDateNow = GlobalObjects.ToCustomDate(Convert.ToDateTime(GlobalObjects.GetServerCurrentDate()));
                if (string.IsNullOrEmpty(sDateNow))
                {
                    sDateNow = GlobalObjects.ToCustomDate(DateTime.Now);
                }

                nRowsInserted = oDbfConnection.InsertData("Insert Into ChatActivity(PsychicId,Datetime,RequestTime,ResponseTime,ResponceType,RoomId,UserId,ChatAcceptInSeconds) values("
                    + PsychicId + ",'" + sDateNow + "','" + EscapeSql(RequestTime) + "','" + EscapeSql(ResponseTime) + "','" + ResponceType.ToString() + "','"
                    + EscapeSql(RoomId) + "','" + EscapeSql(UserId) + "'," + ChatAcceptInSeconds + ")");

            }
            catch (Exception e)
            {
                // Only the exception message is logged here, so the stack trace is lost, and the
                // method returns 0.
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error: " + Convert.ToString(e.Message) + " >> cUserStatus_SaveChatActivity");
            }
            return nRowsInserted;
        }
        /// <summary>
        /// Same pattern as SaveChatActivity, but the fallback time uses the UTC clock. ResponseType
        /// and AlertType are both written as enum names.
        /// </summary>
        public int SaveNotificationActivity(int PsychicId, String RequestTime, String ResponseTime, cAppEnums.NotificationResponseType ResponseType, cAppEnums.eAlertMenuType AlertType)
        {
            var nRowsInserted = 0;
            try
            {
                string sDateNow = GlobalObjects.ToCustomDate(Convert.ToDateTime(GlobalObjects.GetServerCurrentDate()));
                if (string.IsNullOrEmpty(sDateNow))
                {
                    sDateNow = GlobalObjects.ToCustomDate(DateTime.UtcNow);
                }

                nRowsInserted = oDbfConnection.InsertData("Insert Into NotificationActivity(PsychicId,Datetime,RequestTime,ResponseTime,ResponseType,AlertType) values("
                    + PsychicId + ",'" + sDateNow + "','" + EscapeSql(RequestTime) + "','" + EscapeSql(ResponseTime) + "','" + ResponseType.ToString() + "','"
                    + AlertType.ToString() + "')");

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("cUserStatus.SaveNotificationActivity", ex);
            }
            return nRowsInserted;
        }
        /// <summary>
        /// Same pattern as SaveChatActivity, writing the call window and result. The insert
        /// timestamp goes into Datetime, the last column in the list.
        /// </summary>
        public int SaveCallActivity(int PsychicId, String CallOnTime, String CallEndTime, cAppEnums.eCallNotificationResult ResponceType, string CallId, string UserId)
        {
            var nRowsInserted = 0;
            try
            {
                string sDateNow = GlobalObjects.ToCustomDate(Convert.ToDateTime(GlobalObjects.GetServerCurrentDate()));
                if (string.IsNullOrEmpty(sDateNow))
                {
                    sDateNow = GlobalObjects.ToCustomDate(DateTime.Now);
                }

                nRowsInserted = oDbfConnection.InsertData("Insert Into CallActivity(PsychicId,CallOnTime,CallEndTime,ResponceType,CallId,UserId,Datetime) values("
                    + PsychicId + ",'" + EscapeSql(CallOnTime) + "','" + EscapeSql(CallEndTime) + "','" + ResponceType.ToString() + "','" + EscapeSql(CallId) + "','" + EscapeSql(UserId) + "','" + sDateNow + "')");

            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error: " + Convert.ToString(e.Message) + ">> cUserStatus_SaveCallActivity");
            }
            return nRowsInserted;
        }
        #endregion
    }

    #region "Model Classes"

    /// <summary>
    /// Every column, including Id and the numeric ones, is held as a string. Property names follow
    /// the ChatActivity column names, spelling included.
    /// </summary>
    public class ChatActivityModel
    {
        public string Id { get; set; }
        public string PsychicId { get; set; }
        public string Datetime { get; set; }
        public string RequestTime { get; set; }
        public string ResponseTime { get; set; }
        public string ChatAcceptInSeconds { get; set; }
        public string ResponceType { get; set; }
        public string RoomId { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// String-only counterpart of the NotificationActivity columns written by
    /// SaveNotificationActivity.
    /// </summary>
    public class NotificationActivityModel
    {
        public string Id { get; set; }
        public string PsychicId { get; set; }
        public string Datetime { get; set; }
        public string RequestTime { get; set; }
        public string ResponseTime { get; set; }
        public string ResponseType { get; set; }
        public string AlertType { get; set; }
    }

    /// <summary>
    /// String-only counterpart of the CallActivity columns written by SaveCallActivity.
    /// </summary>
    public class CallActivityModel
    {
        public string Id { get; set; }
        public string PsychicId { get; set; }
        public string Datetime { get; set; }
        public string CallOnTime { get; set; }
        public string CallEndTime { get; set; }
        public string ResponceType { get; set; }
        public string CallId { get; set; }
        public string UserId { get; set; }

    }

    #endregion
}
