/*
 * Keeps a local SQLite store of attendance punches and of chat, notification and call activity,
 * and sends the previous day's records to a server. The constructor creates the database file
 * under the main directory if it is missing, runs schema checks on the shared cSQliteCore
 * connection, then closes it. InsertAttendance writes punch rows and calls ManageDateChange when
 * the last punch lies on an earlier date, so each spanned day gets a closing row and a reopening
 * row. UploadAttendaceDataOnServer reads yesterday's rows with four queries and writes each set to
 * a JSON file. It then uploads each file through UploadLog and removes the uploaded rows through
 * DeleteRecords, which builds its value list with commasapreate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.Models;
using Newtonsoft.Json;

namespace MeldeRix.Engine
{
    /// <summary>
    /// Most methods catch their own exceptions, log them through GlobalObjects.oLogWriterNew and
    /// return their default result instead of throwing, so callers only ever see a false, zero or
    /// partly filled result.
    /// </summary>
    public class cAttendance : BaseMethods
    {
        /// <summary>
        /// Shared by every method. It is created and checked in the constructor and left closed
        /// when the constructor returns. Later reads, inserts and deletes all go through its
        /// SelectCommand, InsertData and deleteData helpers rather than through the raw connection.
        /// </summary>
        cSQliteCore oDbfConnection;
        public cAttendance()
        {
            try
            {
                // If this line or anything before the catch throws, the field may stay null or
                // half set up. Later calls then fail inside their own try blocks and are only
                // logged.
                oDbfConnection = new cSQliteCore();
                // Get Path
                string oPath = Path.Combine(GlobalObjects.GetMainDirectoryPath(),
                    Obfuscator.Strings.Decode(-564456875 ^ -564495591)
                );

                // Check if file already present
                if (!File.Exists(oPath))
                {
                    // CreateFile produces an empty database file. The schema checks below decide
                    // which statements run against it.
                    SQLiteConnection.CreateFile(oPath);
                }

                oDbfConnection.CreateConnection(oPath, true, true, "", "");

                // The connection is opened only when it is closed, so an already open connection
                // is not opened a second time.
                if (oDbfConnection.DatabaseConnection.State == ConnectionState.Closed)
                {
                    oDbfConnection.DatabaseConnection.Open();
                }

                // GetSchema returns one schema collection as a DataTable, and Select filters it
                // with an expression. A length of zero means nothing matched, and in that case the
                // decoded statement is passed to deleteData. The close and reopen that follow give
                // the second GetSchema call a freshly opened connection.
                if (oDbfConnection.DatabaseConnection.GetSchema(Obfuscator.Strings.Decode(-1143496606 ^ -1143551736)).Select(Obfuscator.Strings.Decode(354389339 << 1 ^ 708735948)).Length == 0)
                {
                    oDbfConnection.deleteData(Obfuscator.Strings.Decode(347282683 ^ 347239751));
                    oDbfConnection.DatabaseConnection.Close();
                    oDbfConnection.DatabaseConnection.Open();
                }

                // This is a second, independent check. Its statement runs only when this filter
                // matches no schema row, whatever the first check found.
                if (oDbfConnection.DatabaseConnection.GetSchema(Obfuscator.Strings.Decode(~1209698748 ^ -1209786583)).Select(Obfuscator.Strings.Decode(1475133801 ^ 1475193575)).Length == 0)
                {
                    oDbfConnection.deleteData(Obfuscator.Strings.Decode(-1961835532 ^ 2050788934 ^ -248699270));
                }
                // The connection is left closed on exit. The helper calls in other methods are
                // used without reopening it here.
                if (oDbfConnection.DatabaseConnection.State == ConnectionState.Open)
                {
                    oDbfConnection.DatabaseConnection.Close();
                }
            }
            catch (Exception e)
            {
                // A failure anywhere above is only logged. The object is still constructed,
                // possibly with the database only partly prepared.
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(~-524052413 ^ 524093990), e);
            }
        }

        /// <summary>
        /// Turns activity rows into models, writes them as indented JSON to path and uploads the
        /// file with UploadLog. Type 1 selects the chat model, and any other value, including the 2
        /// used by the caller, selects the notification model. UploadLog receives only the enum
        /// value, not the path, so callers build path from GetUploadingFileName with the same enum.
        /// Returns true only when UploadLog reports success, and the caller deletes the rows only
        /// then.
        /// </summary>
        public bool UploadChatSummary(DataTable oDataTable, string path, int Type)
        {
            var JSON = string.Empty;
            var bIsUploaded = false;
            try
            {
                if (Type == 1)
                {
                    // Chat log

                    var listObj = new List<ChatActivityModel>();
                    // Each column is read by a decoded name. A missing column throws inside the
                    // try, so no file is written and false is returned. A DBNull cell becomes an
                    // empty string through Convert.ToString.
                    foreach (DataRow Row in oDataTable.Rows)
                    {
                        var oChatRow = new ChatActivityModel();
                        oChatRow.Id = Convert.ToString(Row[Obfuscator.Strings.Decode(-942729992 ^ -942769884)]);
                        oChatRow.PsychicId = Convert.ToString(Row[Obfuscator.Strings.Decode(-1451102735 ^ -1451196395)]);
                        oChatRow.RequestTime = Convert.ToString(Row[Obfuscator.Strings.Decode(498161559 << 2 ^ 1992569766)]);
                        oChatRow.ResponceType = Convert.ToString(Row[Obfuscator.Strings.Decode(-994068578 << 4 ^ 1274681332)]);
                        oChatRow.ResponseTime = Convert.ToString(Row[Obfuscator.Strings.Decode(-248060376 ^ -248018920)]);
                        oChatRow.RoomId = Convert.ToString(Row[Obfuscator.Strings.Decode(-634111102 ^ -634038834)]);
                        oChatRow.UserId = Convert.ToString(Row[Obfuscator.Strings.Decode(unchecked(-1390239969 + 1812180036) ^ 422009431)]);
                        oChatRow.Datetime = Convert.ToString(Row[Obfuscator.Strings.Decode(-1502514251 ^ -1502601751)]);
                        oChatRow.ChatAcceptInSeconds = Convert.ToString(Row[Obfuscator.Strings.Decode(442122830 ^ 442182718)]);

                        listObj.Add(oChatRow);
                    }


                    // File.WriteAllText overwrites any earlier file at path, so each call uploads
                    // only this table's rows.
                    JSON = JsonConvert.SerializeObject(listObj, Formatting.Indented);
                    File.WriteAllText(path, JSON);
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-423353996 << 2 ^ -1693324470));
                    // bIsUploaded is the only value returned. The verbose log line after it
                    // records the same result.
                    bIsUploaded = UploadLog(cAppEnums.UploadingFileName.chat);
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(~820503033 ^ -820416276) + bIsUploaded.ToString());
                }
                else
                {
                    //notification log

                    var listObj = new List<NotificationActivityModel>();
                    // Same mapping as the chat branch but for the notification model, which has
                    // AlertType and ResponseType and no RoomId, UserId or accept-time field.
                    foreach (DataRow Row in oDataTable.Rows)
                    {
                        var oChatRow = new NotificationActivityModel();
                        oChatRow.Id = Convert.ToString(Row[Obfuscator.Strings.Decode(unchecked(1429334381 - -303845060) ^ 1733252589)]);
                        oChatRow.PsychicId = Convert.ToString(Row[Obfuscator.Strings.Decode(498161559 << 2 ^ 1992569784)]);
                        oChatRow.RequestTime = Convert.ToString(Row[Obfuscator.Strings.Decode(-669839485 ^ -669884215)]);
                        oChatRow.ResponseTime = Convert.ToString(Row[Obfuscator.Strings.Decode(-1502514251 ^ -1502601851)]);
                        oChatRow.ResponseType = Convert.ToString(Row[Obfuscator.Strings.Decode(-116918618 ^ -117008206)]);
                        oChatRow.AlertType = Convert.ToString(Row[Obfuscator.Strings.Decode(~-365620183 ^ 365659320)]);
                        oChatRow.Datetime = Convert.ToString(Row[Obfuscator.Strings.Decode(unchecked(777153525 + -1472601838) ^ -695393445)]);


                        listObj.Add(oChatRow);
                    }


                    JSON = JsonConvert.SerializeObject(listObj, Formatting.Indented);
                    File.WriteAllText(path, JSON);
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(347282683 ^ 347239283));
                    // The notification file is uploaded under the notification enum value,
                    // matching the path the caller built for it.
                    bIsUploaded = UploadLog(cAppEnums.UploadingFileName.notification);
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-1451102735 ^ -1451195861) + bIsUploaded.ToString());
                }
            }
            catch (Exception e)
            {
                // An exception raised before UploadLog returns leaves bIsUploaded false. One
                // raised afterwards, while logging, keeps whatever UploadLog returned.
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(-2108311051 ^ -2108372545), e);
            }
            return bIsUploaded;
        }

        /// <summary>
        /// Call-log counterpart of UploadChatSummary with no type switch. It maps each row to
        /// CallActivityModel, overwrites the JSON file at path, uploads it under CallLog and
        /// returns the upload result, or false on an exception before the upload.
        /// </summary>
        public bool UploadCallSummary(DataTable oDataTable, string path)
        {
            var JSON = string.Empty;
            var bIsUploaded = false;
            try
            {
                var listObj = new List<CallActivityModel>();
                foreach (DataRow Row in oDataTable.Rows)
                {
                    var oCallRow = new CallActivityModel();
                    oCallRow.Id = Convert.ToString(Row[Obfuscator.Strings.Decode(714331844 ^ -120288763 ^ -767151843)]);
                    oCallRow.PsychicId = Convert.ToString(Row[Obfuscator.Strings.Decode(-303130571 ^ -303041071)]);
                    oCallRow.CallOnTime = Convert.ToString(Row[Obfuscator.Strings.Decode(unchecked(-2063563295 + 2105779019) ^ 42293694)]);
                    oCallRow.CallEndTime = Convert.ToString(Row[Obfuscator.Strings.Decode(-1502514251 ^ -1502608609)]);
                    oCallRow.ResponceType = Convert.ToString(Row[Obfuscator.Strings.Decode(-537660067 ^ -537748663)]);
                    oCallRow.CallId = Convert.ToString(Row[Obfuscator.Strings.Decode(-1991903361 ^ -1991997509)]);
                    oCallRow.UserId = Convert.ToString(Row[Obfuscator.Strings.Decode(-994068578 << 4 ^ 1274702036)]);
                    oCallRow.Datetime = Convert.ToString(Row[Obfuscator.Strings.Decode(-1550914354 ^ -1550876014)]);
                    listObj.Add(oCallRow);
                }


                JSON = JsonConvert.SerializeObject(listObj, Formatting.Indented);
                File.WriteAllText(path, JSON);
                GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-69043983 ^ -69007323));
                bIsUploaded = UploadLog(cAppEnums.UploadingFileName.CallLog);
                GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(293896091 ^ 293932735));
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(1588178707 ^ 1588125301), e);
            }

            return bIsUploaded;
        }

        /// <summary>
        /// Sends yesterday's data in four independent steps: attendance, chat, notification and
        /// call log. The rows of each step are deleted only when that step's upload succeeds. The
        /// return value reflects only the attendance upload, because the other three results go
        /// straight into DeleteRecords decisions and never change bIsUploaded. A psychic id of 0 or
        /// an empty server date returns false without touching the database.
        /// </summary>
        public bool UploadAttendaceDataOnServer()
        {
            // This sleep and the read of GlobalObjects.usr run before the try block, so an
            // exception from either reaches the caller instead of being logged.
            Thread.Sleep(1000);
            var bIsUploaded = false;

            var psychicID = GlobalObjects.usr.PsychicId;
            var JSON = string.Empty;
            try
            {

                if (psychicID == 0)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(~-1755764186 ^ 1755817079));

                    return bIsUploaded;
                }
                // The server date comes back as a string. When it is empty or null, no query runs
                // and only a verbose line is logged.
                var UTCTime = GlobalObjects.GetServerCurrentDate();
                if (!string.IsNullOrEmpty(UTCTime))
                {
                    // AddDays(-1) steps back exactly one day and keeps the time of day. The
                    // decoded format string then decides how much of that value enters the
                    // queries, and InvariantCulture keeps the text the same on any machine locale.
                    var yesterdayDate = Convert.ToDateTime(UTCTime).AddDays(-1).ToString(Obfuscator.Strings.Decode(966206664 << 3 ^ -860335030), CultureInfo.InvariantCulture);
                    // All four queries are read before any upload starts. DeleteRecords later
                    // removes only the rows listed in these result tables, so rows inserted while
                    // the uploads run stay in the database.
                    var resultAttendace = oDbfConnection.SelectCommand(Obfuscator.Strings.Decode(-736487171 ^ -736400673) + psychicID + Obfuscator.Strings.Decode(205127823 ^ 205222409) + yesterdayDate + Obfuscator.Strings.Decode(unchecked(-(1581774482)) ^ -1581761486));
                    var resultChat = oDbfConnection.SelectCommand(Obfuscator.Strings.Decode(1920298105 << 6 ^ -1655018356) + psychicID + Obfuscator.Strings.Decode(unchecked(-1593519170 + -1750158948) ^ 951252594) + yesterdayDate + Obfuscator.Strings.Decode(1836501976 ^ 1836514948));
                    var resultNotification = oDbfConnection.SelectCommand(Obfuscator.Strings.Decode(-497862424 ^ -497923198) + psychicID + Obfuscator.Strings.Decode(1329828002 >> 1 ^ 664845177) + yesterdayDate + Obfuscator.Strings.Decode(~1461055475 ^ -1461050032));
                    var resultCall = oDbfConnection.SelectCommand(Obfuscator.Strings.Decode(1475133801 ^ 1475195583) + psychicID + Obfuscator.Strings.Decode(-922391506 ^ 488656723 ^ -735817643) + yesterdayDate + Obfuscator.Strings.Decode(164009930 ^ 164012694));

                    // Before the summary is built, DeleteAllFiles removes the files in the main
                    // directory whose paths contain a decoded fragment.
                    if (resultAttendace.Tables[0].Rows.Count > 0)
                    {
                        // Delete Files.
                        DeleteAllFiles(GlobalObjects.GetMainDirectoryPath());
                        Thread.Sleep(5000);
                        var oAttendance = new MainAttendanceModel();
                        oAttendance = GetRowDataList(resultAttendace.Tables[0]);
                        // PunchIn and PunchOut come from GetRowDataList. If that method caught an
                        // exception, Summary is null and this line throws into the outer catch,
                        // which also skips the chat, notification and call uploads.
                        long loginTimestamp = GlobalObjects.ToUnixTime(Convert.ToDateTime(oAttendance.Summary.PunchIn));
                        long logoutTimestamp = GlobalObjects.ToUnixTime(Convert.ToDateTime(oAttendance.Summary.PunchOut));
                        // The total seconds are parsed from the TimeinSec string. For intervals of
                        // 3600 and 1800 the sum is 5400, TimeinSec is "5400" and seconds is 5400.
                        // hours and minutes are always sent as 0. The four paths come from
                        // GetCDN_Folder_PathUploadAttendance for each enum value.
                        var oAttendanceAlert = new AttendanceAlert()
                        {
                            psychicId = oAttendance.Expertid,
                            seconds = Convert.ToInt32(oAttendance.Summary.TimeinSec),
                            loginTimestamp = loginTimestamp,
                            logoutTimestamp = logoutTimestamp,
                            Path = GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.attendance, true),
                            ChatLog = GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.chat, true),
                            NotificationLog = GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.notification, true),
                            CallLog = GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.CallLog, true),
                            hours = 0,
                            minutes = 0,
                            timestamp = GlobalObjects.ToUnixTime(DateTime.UtcNow),
                            DeviceId = GlobalObjects.usr.DeviceId
                        };

                        // The alert is serialized with JavaScriptSerializer and posted first. The
                        // PostRequest result is not checked, so the file upload below runs whether
                        // or not the post went through.
                        var json = new JavaScriptSerializer().Serialize(oAttendanceAlert);
                        GlobalObjects.oCallApi.PostRequest(json, cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.UploadAttendanceAPI), cAppEnums.RequestType.POST, true);


                        JSON = JsonConvert.SerializeObject(oAttendance, Formatting.Indented);
                        // The file is written to the main directory under the name
                        // GetUploadingFileName gives for attendance, the same enum that UploadLog
                        // receives next.
                        File.WriteAllText(Path.Combine(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.attendance)), JSON);


                        GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(unchecked(-(663104545)) ^ -663181331));
                        // A failed attendance upload returns false but does not stop the chat,
                        // notification and call steps below.
                        bIsUploaded = UploadLog(cAppEnums.UploadingFileName.attendance);
                        // Rows are deleted only once they are uploaded, so a failed upload keeps
                        // them in the database.
                        if (bIsUploaded)
                            DeleteRecords(resultAttendace.Tables[0], cAppEnums.UploadingFileName.attendance);
                        Thread.Sleep(1000);
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(unchecked(1514242700 + 1745945518) ^ -1034685884) + bIsUploaded.ToString());
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(1475133801 ^ 1475196339));
                    }



                    // The chat step runs whatever happened to the attendance step. Type 1 selects
                    // the chat branch of UploadChatSummary.
                    if (resultChat.Tables[0].Rows.Count > 0)
                    {
                        //Log Type 1 is Chat
                        Thread.Sleep(1000);
                        if (UploadChatSummary(resultChat.Tables[0], Path.Combine(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.chat)), 1))
                            DeleteRecords(resultChat.Tables[0], cAppEnums.UploadingFileName.chat);
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-1128263056 ^ -1123975659 ^ 29366583));
                    }

                    // Passing 2 selects the notification branch, because UploadChatSummary treats
                    // any value other than 1 that way.
                    if (resultNotification.Tables[0].Rows.Count > 0)
                    {
                        //Log Type 2 is Notification

                        if (UploadChatSummary(resultNotification.Tables[0], Path.Combine(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.notification)), 2))
                            DeleteRecords(resultNotification.Tables[0], cAppEnums.UploadingFileName.notification);
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-2070364075 ^ -2070301285));
                    }

                    // The call-log rows go through UploadCallSummary, and the same rule applies:
                    // they are deleted only on a true result.
                    if (resultCall.Tables[0].Rows.Count > 0)
                    {
                        //Log CallLog

                        if (UploadCallSummary(resultCall.Tables[0], Path.Combine(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.CallLog))))
                            DeleteRecords(resultCall.Tables[0], cAppEnums.UploadingFileName.CallLog);
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(998926991 >> 1 ^ 499401501));
                    }
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(unchecked(1552915135 + -2012723739) ^ -459893144));
                }
            }
            catch (Exception e)
            {
                // An exception at any point ends the whole run. Later steps are skipped and their
                // rows stay in the database for the next attempt.
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(205127823 ^ 205223883), e);
            }

            return bIsUploaded;
        }

        /// <summary>
        /// Directory.GetFiles lists only the top level of FolderPath. The match is a substring test
        /// on the full path, so the folder part of the path can also match. A file that fails to
        /// delete is logged and the loop continues, while a missing or unreadable folder is caught
        /// by the outer handler.
        /// </summary>
        public void DeleteAllFiles(string FolderPath)
        {
            try
            {

                string[] files = Directory.GetFiles(FolderPath);
                foreach (string item in files)
                {
                    if (item.Contains(Obfuscator.Strings.Decode(1475133801 ^ 1475196623)))
                    {
                        try
                        {
                            File.Delete(item);
                            GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-537660067 ^ -537754903));
                        }
                        catch
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(-1298572770 ^ 1020170244 ^ -1906917912));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(591197661 ^ 591236505), e);
            }

        }
        /// <summary>
        /// Joins one decoded column from every row, appending a decoded separator after each value.
        /// The test i &lt; dt.Rows.Count always holds inside the loop, so the separator also
        /// follows the last value, and TrimEnd(',') strips only trailing comma characters. An empty
        /// table gives an empty string. If a row throws, the values gathered so far are still
        /// returned.
        /// </summary>
        public string commasapreate(DataTable dt)
        {
            string response = string.Empty;
            try
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    response += dt.Rows[i][Obfuscator.Strings.Decode(1588178707 ^ 1588118223)].ToString();
                    response += i < dt.Rows.Count ? Obfuscator.Strings.Decode(unchecked(-(154450135)) ^ -154436757) : string.Empty;
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(2058317904 ^ 2058225886), e);
            }
            return response.TrimEnd(',');
        }
        /// <summary>
        /// Deletes the rows named by commasapreate with one statement per upload type. The value
        /// list sits between a decoded prefix and suffix. An empty list, or a type outside these
        /// four cases, runs no statement.
        /// </summary>
        public void DeleteRecords(DataTable odt, cAppEnums.UploadingFileName type)
        {

            try
            {
                var values = commasapreate(odt);
                if (!string.IsNullOrEmpty(values))
                {
                    switch (type)
                    {
                        case cAppEnums.UploadingFileName.attendance:
                            oDbfConnection.deleteData(Obfuscator.Strings.Decode(-1451102735 ^ -1451191001) + values + Obfuscator.Strings.Decode(~1209698748 ^ -1209790611));
                            break;
                        case cAppEnums.UploadingFileName.chat:
                            oDbfConnection.deleteData(Obfuscator.Strings.Decode(360064357 ^ 360143955) + values + Obfuscator.Strings.Decode(unchecked(-1593519170 + -1750158948) ^ 951254132));
                            break;
                        case cAppEnums.UploadingFileName.notification:
                            oDbfConnection.deleteData(Obfuscator.Strings.Decode(-680458816 ^ -680494010) + values + Obfuscator.Strings.Decode(unchecked(-(1581774482)) ^ -1581682624));
                            break;
                        case cAppEnums.UploadingFileName.CallLog:
                            oDbfConnection.deleteData(Obfuscator.Strings.Decode(1778496644 ^ 1778437474) + values + Obfuscator.Strings.Decode(-1143496606 ^ -1143547572));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(unchecked(191581494 - 522726379) ^ -331196913), e);
            }

        }
        /// <summary>
        /// Closes out attendance that stayed open across midnight. Each pass reads a row for the
        /// psychic. If its type is not PhysicIn, the query result is returned as is. If its punch
        /// date is earlier than ServerTime's date, the pass inserts an automatic check-out and
        /// check-in and loops. The loop ends only when the returned row's date or type changes, so
        /// it relies on each pass's inserts changing what the query returns. After the loop, a
        /// requested PhysicOut writes the final check-out and returns null, which InsertAttendance
        /// reads as already written.
        /// </summary>
        public DataSet ManageDateChange(int PsychicId, string ServerTime, cAppEnums.eAttendance oeAttendance, cAppEnums.eLoginLogoutReason oeLoginLogoutReason)
        {
            DataSet result = new DataSet();
            try
            {
                string currentTimestamp;
                double timeIn;
                string punchingTime;
                while (true)
                {
                    Console.WriteLine(Obfuscator.Strings.Decode(-410838609 >> 5 ^ -12754181));
                    currentTimestamp = GlobalObjects.ToCustomDate(DateTime.UtcNow);
                    timeIn = 0;
                    punchingTime = "";
                    int attendanceType = 0;

                    // currentTimestamp, timeIn and punchingTime are reset on every pass, so each
                    // inserted pair carries the current UTC time and its own interval.
                    result = oDbfConnection.SelectCommand(Obfuscator.Strings.Decode(1793289412 ^ 1793203942) + PsychicId + Obfuscator.Strings.Decode(966206664 << 3 ^ -860333048));
                    if (result.Tables[0].Rows.Count > 0)
                    {
                        punchingTime = result.Tables[0].Rows[0][Obfuscator.Strings.Decode(-2108311051 ^ -2108374133)].ToString();
                        var newPunchingTime = result.Tables[0].Rows[0][Obfuscator.Strings.Decode(-136214278 ^ -498434822 ^ 363499158)].ToString();
                        var Reason = Convert.ToInt32(result.Tables[0].Rows[0][Obfuscator.Strings.Decode(875825812 ^ 875917368)]);
                        attendanceType = Convert.ToInt32(result.Tables[0].Rows[0][Obfuscator.Strings.Decode(unchecked(366993580 + 1799010664) ^ -2128879408)]);
                    }
                    if ((int)cAppEnums.eAttendance.PhysicIn != attendanceType)
                    {
                        return result;
                    }
                    // The loop stops once the selected punch falls on the same calendar date as
                    // ServerTime. The time of day is ignored.
                    if (Convert.ToDateTime(punchingTime).Date == Convert.ToDateTime(ServerTime).Date)
                    {
                        break;
                    }

                    var lastLogin = Convert.ToDateTime(result.Tables[0].Rows[0][Obfuscator.Strings.Decode(unchecked(-1390239969 + 1812180036) ^ 421998877)]);
                    // The day is closed at 23:59:59.999 of the last login's date, or earlier at
                    // ServerTime if that comes first. For a last login at 22:00, timeIn rounds
                    // 7199.999 seconds to 7200.
                    var nextDay = new DateTime(lastLogin.Year, lastLogin.Month, lastLogin.Day, 23, 59, 59, 999);
                    if (nextDay > Convert.ToDateTime(ServerTime))
                    {
                        nextDay = Convert.ToDateTime(ServerTime);
                    }
                    timeIn = Math.Round(nextDay.Subtract(lastLogin).TotalSeconds, 0);
                    oDbfConnection.InsertData(Obfuscator.Strings.Decode(-120319982 >> 1 ^ -60067109) + currentTimestamp + Obfuscator.Strings.Decode(~-1687469749 ^ 1687536978) + GlobalObjects.ToCustomDate(nextDay) + Obfuscator.Strings.Decode(~-524052413 ^ 524098636) + (int)cAppEnums.eAttendance.PhysicOut + Obfuscator.Strings.Decode(-1712940512 << 6 ^ 2041050104) + cAppEnums.eLoginLogoutReason.AutoMarkDateOffLine + Obfuscator.Strings.Decode(1296756042 ^ 1296799418) + timeIn + Obfuscator.Strings.Decode(1750034396 >> 4 ^ 109365823) + PsychicId + Obfuscator.Strings.Decode(~-524052413 ^ 524049406) + (int)cAppEnums.eLoginLogoutReason.AutoMarkDateOffLine + Obfuscator.Strings.Decode(-537660067 ^ -537753251));
                    timeIn = 0;
                    // The reopening row is stamped two minutes after the close, so 23:59:59.999
                    // becomes 00:01:59.999 on the next day, and it carries an interval of 0. Each
                    // pass therefore moves the open punch forward by one calendar day.
                    oDbfConnection.InsertData(Obfuscator.Strings.Decode(-564456875 ^ -564498861) + currentTimestamp + Obfuscator.Strings.Decode(unchecked(777153525 + -1472601838 ^ -695388447)) + GlobalObjects.ToCustomDate(nextDay.AddMinutes(2)) + Obfuscator.Strings.Decode(-2070364075 ^ -2070299739) + (int)cAppEnums.eAttendance.PhysicIn + Obfuscator.Strings.Decode(unchecked(1851844616 + -2002833900 ^ -150901276)) + cAppEnums.eLoginLogoutReason.AutoMarkDateOnline + Obfuscator.Strings.Decode(530604171 ^ 530652027) + timeIn + Obfuscator.Strings.Decode(-497862424 ^ -497875798) + PsychicId + Obfuscator.Strings.Decode(-1550914354 ^ -1550921588) + (int)cAppEnums.eLoginLogoutReason.AutoMarkDateOnline + Obfuscator.Strings.Decode(2006074575 ^ 2006137039));
                }
                // punchingTime now lies on ServerTime's date, so the interval covers only today. A
                // punch at 00:01:59.999 and a ServerTime of 09:00:00 give 32280 seconds. Setting
                // result to null tells the caller not to insert a second check-out.
                if (cAppEnums.eAttendance.PhysicOut == oeAttendance)
                {
                    timeIn = Math.Round(Convert.ToDateTime(ServerTime).Subtract(Convert.ToDateTime(punchingTime)).TotalSeconds, 0);
                    oDbfConnection.InsertData(Obfuscator.Strings.Decode(360064357 ^ 360143203) + currentTimestamp + Obfuscator.Strings.Decode(1793289412 ^ 1793201954) + ServerTime + Obfuscator.Strings.Decode(-1286105283 ^ 316611136 ^ -1584793971) + (int)cAppEnums.eAttendance.PhysicOut + Obfuscator.Strings.Decode(354389339 << 1 ^ 708731214) + oeLoginLogoutReason + Obfuscator.Strings.Decode(1296756042 ^ 1296799418) + timeIn + Obfuscator.Strings.Decode(347282683 ^ 347283641) + PsychicId + Obfuscator.Strings.Decode(-1502514251 ^ -1502523401) + (int)oeLoginLogoutReason + Obfuscator.Strings.Decode(653273422 ^ -437869575 ^ -1021839689));
                    result = null;
                }
            }
            catch (Exception e)
            {
                // If an exception is caught after result was set to null, the caller still sees
                // null and returns 1.
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(unchecked(-1390239969 + 1812180036) ^ 422000255), e);
            }
            return result;

        }

        /// <summary>
        /// Records one punch for the psychic and returns the InsertData result, where 1 is logged
        /// as success. It returns 0 for an id of 0 and when Reason repeats a stored nonzero value
        /// on the same date. It returns 1 when ManageDateChange has already written the check-out.
        /// timeIn carries the seconds since the previous punch into the final insert whenever this
        /// call changes the punch type.
        /// </summary>
        public int InsertAttendance(int PsychicId, cAppEnums.eAttendance oeAttendance, cAppEnums.eLoginLogoutReason Reason)
        {
            int result = default(int);
            try
            {
                if (PsychicId == 0)
                    return result;

                var currentTimestamp = GlobalObjects.ToCustomDate(DateTime.UtcNow);
                double timeIn = 0;
                // An empty server date is treated as offline, and the punch time is then derived
                // from the stored row instead.
                var punchInTime = GlobalObjects.GetServerCurrentDate();
                string punchingTime = "";
                string LastpunchedTime = "";
                int Premission = 0;
                int attendancetype = 1;
                var data = oDbfConnection.SelectCommand(Obfuscator.Strings.Decode(1565970723 ^ 1566024449) + PsychicId + Obfuscator.Strings.Decode(unchecked(1424864452 + 22506539) ^ 1447320231));
                if (data.Tables[0].Rows.Count > 0)
                {
                    punchingTime = data.Tables[0].Rows[0][Obfuscator.Strings.Decode(1475133801 ^ 1475197719)].ToString();
                    LastpunchedTime = data.Tables[0].Rows[0][Obfuscator.Strings.Decode(unchecked(-1102701405 - -568269967) ^ -534494300)].ToString();
                    Premission = Convert.ToInt32(data.Tables[0].Rows[0][Obfuscator.Strings.Decode(~820503033 ^ -820419414)]);
                    attendancetype = Convert.ToInt32(data.Tables[0].Rows[0][Obfuscator.Strings.Decode(-1128263056 ^ -1123975659 ^ 29365921)]);

                    // Offline path, for example: punchingTime and LastpunchedTime are both 10:00
                    // UTC and the time is now 10:30. When the requested type differs from the
                    // stored one, timeIn is 1800 and the punch becomes 10:30. When the type is the
                    // same, timeIn stays 0 and the punch time equals punchingTime.
                    if (string.IsNullOrEmpty(punchInTime))
                    {
                        DateTime ptime = Convert.ToDateTime(punchingTime);
                        DateTime ltime = Convert.ToDateTime(LastpunchedTime);
                        if (oeAttendance != (cAppEnums.eAttendance)attendancetype)
                        {
                            timeIn = Math.Round(DateTime.UtcNow.Subtract(ltime).TotalSeconds, 0);
                        }
                        punchInTime = GlobalObjects.ToCustomDate(Convert.ToDateTime(punchingTime).AddSeconds(timeIn));
                    }
                    else
                    {
                        punchInTime = GlobalObjects.ToCustomDate(Convert.ToDateTime(punchInTime));
                    }


                    // An empty punchingTime skips this branch and goes to ManageDateChange, the
                    // same as a punch on a different date.
                    if (!string.IsNullOrEmpty(punchingTime) && Convert.ToDateTime(punchingTime).Date == Convert.ToDateTime(punchInTime).Date)
                    {
                        // On the same day, a Reason equal to the stored nonzero value is dropped,
                        // and 0 is returned without an insert.
                        if (Premission > 0 && (int)Reason == Premission)
                            return 0;
                        // For a check-out after a different stored type, timeIn is recomputed from
                        // the punch time minus a stored timestamp. If the stored type was also
                        // PhysicOut, timeIn keeps the value from the offline path above, or 0.
                        if (cAppEnums.eAttendance.PhysicOut == oeAttendance)
                        {
                            DateTime tim = Convert.ToDateTime(punchInTime);
                            DateTime ltim = Convert.ToDateTime(data.Tables[0].Rows[0][Obfuscator.Strings.Decode(1246158669 << 6 ^ -1850300098)]);
                            if (oeAttendance != (cAppEnums.eAttendance)attendancetype)
                            {
                                timeIn = Math.Round(tim.Subtract(ltim).TotalSeconds, 0);
                            }
                        }
                    }
                    else
                    {
                        // The previous punch is on an earlier date, so the days in between are
                        // closed first. A null result means the check-out has already been
                        // written.
                        var resultDateChange = ManageDateChange(PsychicId, punchInTime, oeAttendance, Reason);
                        // A null result means ManageDateChange has already written the check-out
                        // row, so no second one is inserted below.
                        if (resultDateChange == null)
                            return 1;
                        if (resultDateChange != null && resultDateChange.Tables[0].Rows.Count > 0)
                        {
                            // When the returned row's decoded count column equals 1, an automatic
                            // check-out at the new punch time is inserted first, covering the
                            // seconds since the stored timestamp. timeIn is then reset to 0, so
                            // the requested punch below starts a fresh interval. The final insert
                            // overwrites result.
                            var Count = Convert.ToInt32(resultDateChange.Tables[0].Rows[0][Obfuscator.Strings.Decode(591197661 ^ 591236889)]);
                            if (1 == Count)
                            {
                                DateTime ptime = Convert.ToDateTime(punchInTime);
                                DateTime ltime = Convert.ToDateTime(resultDateChange.Tables[0].Rows[0][Obfuscator.Strings.Decode(~820503033 ^ -820419464)]);
                                timeIn = Math.Round(ptime.Subtract(ltime).TotalSeconds, 0);
                                result = oDbfConnection.InsertData(Obfuscator.Strings.Decode(-116918618 ^ -117011462) + currentTimestamp + Obfuscator.Strings.Decode(unchecked(-1390239969 + 1812180036) ^ 421998725) + punchInTime + Obfuscator.Strings.Decode(-1426139462 >> 4 ^ -89221477) + (int)cAppEnums.eAttendance.PhysicOut + Obfuscator.Strings.Decode(1684323670 ^ 1684391598) + cAppEnums.eLoginLogoutReason.AutoMarkDateOffLine + Obfuscator.Strings.Decode(-1008542953 ^ -1008492313) + timeIn + Obfuscator.Strings.Decode(~475682130 ^ -475687185) + PsychicId + Obfuscator.Strings.Decode(1681207960 << 2 ^ -1865091550) + (int)cAppEnums.eLoginLogoutReason.AutoMarkDateOffLine + Obfuscator.Strings.Decode(1750034396 >> 4 ^ 109415037));
                                Thread.Sleep(1000);
                                timeIn = 0;
                            }
                        }
                    }
                }
                else
                {
                    // With no stored row there is no interval. The punch uses the server time when
                    // one is known, otherwise the current UTC time, and timeIn stays 0.
                    if (!string.IsNullOrEmpty(punchInTime))
                    {
                        punchInTime = GlobalObjects.ToCustomDate(Convert.ToDateTime(punchInTime));
                    }
                    else
                    {
                        punchInTime = GlobalObjects.ToCustomDate(DateTime.UtcNow);
                    }
                }
                result = oDbfConnection.InsertData(Obfuscator.Strings.Decode(498161559 << 2 ^ 1992565504) + currentTimestamp + Obfuscator.Strings.Decode(-1364704452 ^ -1364641574) + punchInTime + Obfuscator.Strings.Decode(-669839485 ^ -669879181) + (int)oeAttendance + Obfuscator.Strings.Decode(-1792890737 ^ -1792814217) + Reason + Obfuscator.Strings.Decode(1246158669 << 6 ^ -1850300240) + timeIn + Obfuscator.Strings.Decode(-1792890737 ^ -1792895795) + PsychicId + Obfuscator.Strings.Decode(-994068578 << 4 ^ 1274758562) + (int)Reason + Obfuscator.Strings.Decode(unchecked(1429334381 - -303845060) ^ 1733248049));
                if (result == 1)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format(Obfuscator.Strings.Decode(-132605655 ^ -132520057), Reason, PsychicId));
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format(Obfuscator.Strings.Decode(498161559 << 2 ^ 1992565082), Reason, PsychicId));
                }
            }
            catch (Exception e)
            {
                // An exception returns result as it stood at that point: 0, or the value of an
                // earlier insert in this call.
                GlobalObjects.oLogWriterNew.LogException(Obfuscator.Strings.Decode(unchecked(1514242700 + 1745945518) ^ -1034684068), e);
            }

            return result;

        }

        /// <summary>
        /// Builds the upload model from rows in table order. TimeinSec is the sum of every
        /// Interval. PunchIn is the first row's ServerTime, and PunchOut is the last PhysicOut
        /// row's ServerTime, falling back to the first row's. For rows with intervals 0, 7200, 0
        /// and 1800, where the second and fourth are check-outs, the total is 9000 and PunchOut is
        /// the fourth row's time.
        /// </summary>
        public MainAttendanceModel GetRowDataList(DataTable dt)
        {
            MainAttendanceModel attendanceData = new MainAttendanceModel();
            var listObj = new List<AttendanceRowDataModel>();

            double time_in_sec = 0;
            string punchIn = "";
            string punchOut = "";
            try
            {
                foreach (DataRow Row in dt.Rows)
                {
                    var oAttendanceRow = new AttendanceRowDataModel();

                    oAttendanceRow.Id = Convert.ToString(Row[Obfuscator.Strings.Decode(1920298105 << 6 ^ -1655016548)]);
                    oAttendanceRow.PsychicId = Convert.ToString(Row[Obfuscator.Strings.Decode(-771334430 ^ -771280122)]);
                    oAttendanceRow.LocalTime = Convert.ToString(Row[Obfuscator.Strings.Decode(-1502514251 ^ -1502607069)]);
                    oAttendanceRow.ServerTime = Convert.ToString(Row[Obfuscator.Strings.Decode(-439278664 ^ -890554710 ^ 792424300)]);
                    oAttendanceRow.InOut = Convert.ToString(Row[Obfuscator.Strings.Decode(1453622865 << 2 ^ 1519608704)]);
                    oAttendanceRow.Reason = Convert.ToString(Row[Obfuscator.Strings.Decode(unchecked(-629595418 + -55654391) ^ -685337277)]);
                    oAttendanceRow.Interval = Convert.ToString(Row[Obfuscator.Strings.Decode(-303130571 ^ -303044727)]);
                    oAttendanceRow.ReasonType = Convert.ToString(Row[Obfuscator.Strings.Decode(1793289412 ^ 1793201768)]);
                    listObj.Add(oAttendanceRow);
                }
                time_in_sec = listObj.Sum(s => Convert.ToDouble(s.Interval));
                punchIn = listObj.FirstOrDefault().ServerTime;
                // InOut must parse as an integer. A non-numeric value throws here, before Summary
                // is assigned.
                var lastOut = listObj.Where(s => Convert.ToInt32(s.InOut) == (int)cAppEnums.eAttendance.PhysicOut).LastOrDefault();
                punchOut = lastOut != null ? lastOut.ServerTime : listObj.FirstOrDefault().ServerTime;

                attendanceData.Expertid = listObj.FirstOrDefault().PsychicId;
                // AttendanceDate is taken from the punch-out time, formatted with a decoded
                // pattern in InvariantCulture.
                attendanceData.AttendanceDate = Convert.ToDateTime(punchOut).ToString(Obfuscator.Strings.Decode(-2108311051 ^ -2108326299), CultureInfo.InvariantCulture);
                var attendaceSummaryModel = new AttendanceSummaryModel();
                attendaceSummaryModel.PunchIn = punchIn;
                attendaceSummaryModel.PunchOut = punchOut;
                attendaceSummaryModel.TimeinSec = Convert.ToString(time_in_sec);
                attendanceData.Summary = attendaceSummaryModel;

                attendanceData.Timeings = listObj;
            }
            catch (Exception e)
            {
                // An empty table makes FirstOrDefault return null and lands here. Summary and
                // Timeings are set only after every step succeeds, so the returned model then has
                // both null, and only the exception message is logged.
                GlobalObjects.oLogWriterNew.WriteLogVerbose(Obfuscator.Strings.Decode(354389339 << 1 ^ 708732262) + Convert.ToString(e.Message) + Obfuscator.Strings.Decode(~365858862 ^ -365948871));
            }

            return attendanceData;
        }

    }
}
