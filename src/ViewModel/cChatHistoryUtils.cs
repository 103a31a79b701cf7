/*
 * Turns raw numeric codes and Unix timestamps from chat records into display strings, colours and
 * flags, and loads a chat transcript as a list of messages. The mapping methods are independent
 * and stateless; only the date methods use the converter built in the constructor. The transcript
 * loader tries a CDN download into a local JSON file with two different IDs and falls back to an
 * API GET if both fail. Every method catches its own exceptions, logs them and returns its default
 * value, so callers get an empty string, true or null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace MeldeRix.ViewModel
{
    public class cChatHistoryUtils
    {
        /// <summary>
        /// Set only in the constructor; if construction fails it stays null, and both date methods
        /// then fail inside their try and return an empty string.
        /// </summary>
        UnixDateTimeConvertor oUnixDateTimeConvertor;
        public cChatHistoryUtils()
        {
            try
            {
                oUnixDateTimeConvertor = new UnixDateTimeConvertor();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>cChatHistoryUtils", ex);
            }
        }
        /// <summary>
        /// Returns the upper-cased first character, for example "abc" gives "A"; null or empty
        /// input gives "".
        /// </summary>
        public string FirstCharacterFromString(string sInput)
        {
            string sFirstChar = "";
            try
            {
                if (!string.IsNullOrEmpty(sInput))
                {
                    sFirstChar = sInput.Substring(0, 1).ToUpper();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>FirstCharacterFromString", ex);
            }
            return sFirstChar;
        }
        public string GetChatType(int nUsrChatType)
        {
            string sUsrSessionType = "";
            try
            {
                // Casting an int to an enum never throws, so values with no matching member reach
                // the default branch and map to "All", the same as the All case.
                switch ((cAppEnums.eUserSessionType)nUsrChatType)
                {
                    case cAppEnums.eUserSessionType.All:
                        sUsrSessionType = "All";
                        break;
                    case cAppEnums.eUserSessionType.Free:
                        sUsrSessionType = "Free";
                        break;
                    case cAppEnums.eUserSessionType.Paid:
                        sUsrSessionType = "Paid";
                        break;
                    case cAppEnums.eUserSessionType.Both:
                        sUsrSessionType = "Both";
                        break;
                    default:
                        sUsrSessionType = "All";
                        break;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatType", ex);
            }
            return sUsrSessionType;
        }
        public string GetChatStatus(int nTTpe)
        {
            string sStatus = "";
            try
            {
                // The same integer is read both as an end reason and as a transaction type; the
                // end-reason tests run first, so if a value matches both, the end-reason label
                // wins.
                var nTransactionStatus = (cAppEnums.eChatEndReason)nTTpe;
                var nTransactionEnumType = (cAppEnums.eTransactionType)nTTpe;

                if (nTransactionStatus == cAppEnums.eChatEndReason.PsychicNotResponded)
                {
                    return "Refund";
                }
                else if (nTransactionStatus == cAppEnums.eChatEndReason.CancelledByCustomer)
                {
                    return "Refunded";
                }
                else if (nTransactionStatus == cAppEnums.eChatEndReason.DeclineByExpert)
                {
                    return "Declined";
                }
                else if (nTransactionStatus == cAppEnums.eChatEndReason.BeginTimeNotFound)
                {
                    return "Refund in progress";
                }
                else if (nTransactionEnumType == cAppEnums.eTransactionType.ChatPaymentRefund ||
                    nTransactionEnumType == cAppEnums.eTransactionType.CallPaymentRefund ||
                    nTransactionEnumType == cAppEnums.eTransactionType.EmailPaymentRefund)
                {
                    return "Refunded To Customer";
                }
                else
                {
                    // Every branch of the try returns, so the empty sStatus below is returned only
                    // after an exception has been logged.
                    return "Completed";
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatStatus", ex);
            }
            return sStatus;
        }
        /// <summary>
        /// Uses the same dual reading of the code as GetChatStatus, but here the refund transaction
        /// types are tested first, so for a value matching both enums the colour and the label can
        /// come from different branches.
        /// </summary>
        public string GetChatStatusColor(int nTType)
        {
            string sStatusColor = "";
            try
            {
                var nTransactionEndReason = (cAppEnums.eChatEndReason)nTType;
                var nTransactionStatusType = (cAppEnums.eTransactionType)nTType;

                if (nTransactionStatusType == cAppEnums.eTransactionType.ChatPaymentRefund ||
                   nTransactionStatusType == cAppEnums.eTransactionType.CallPaymentRefund ||
                   nTransactionStatusType == cAppEnums.eTransactionType.EmailPaymentRefund)
                {
                    // The colours are hex RGB strings; CancelledByCustomer and DeclineByExpert
                    // share one value.
                    sStatusColor = "#555555"; ;
                }
                else if (nTransactionEndReason == cAppEnums.eChatEndReason.PsychicNotResponded)
                {
                    sStatusColor = "#9C6644";
                }
                else if (nTransactionEndReason == cAppEnums.eChatEndReason.CancelledByCustomer)
                {
                    sStatusColor = "#8F2D56";
                }
                else if (nTransactionEndReason == cAppEnums.eChatEndReason.DeclineByExpert)
                {
                    sStatusColor = "#8F2D56";
                }
                else if (nTransactionEndReason == cAppEnums.eChatEndReason.BeginTimeNotFound)
                {
                    sStatusColor = "#00B3B3";
                }
                else
                {
                    sStatusColor = "#00b300";
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatStatusColor", ex);
            }
            return sStatusColor;
        }
        /// <summary>
        /// Starts as true, so any code outside the three listed end reasons, DeclineByExpert
        /// included, leaves details enabled.
        /// </summary>
        public bool IsEnableViewDetails(int nTType)
        {
            bool bIsEnable = true;
            try
            {
                var nTransactionEndReason = (cAppEnums.eChatEndReason)nTType;
                if (nTransactionEndReason == cAppEnums.eChatEndReason.PsychicNotResponded ||
                    nTransactionEndReason == cAppEnums.eChatEndReason.CancelledByCustomer ||
                    nTransactionEndReason == cAppEnums.eChatEndReason.BeginTimeNotFound)
                {
                    bIsEnable = false;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>IsViewEnable", ex);
            }
            return bIsEnable;
        }
        public string GetChatEndReason(int nEndReason)
        {
            string sReason = "";
            try
            {
                switch ((cAppEnums.eChatEndReason)nEndReason)
                {
                    case cAppEnums.eChatEndReason.CustomerHungUp:
                        sReason = "CustomerHungUp";
                        break;
                    case cAppEnums.eChatEndReason.PsychicHungUp:
                        sReason = "PsychicHungUp";
                        break;
                    case cAppEnums.eChatEndReason.InsufficientFund:
                        sReason = "InsufficientFund";
                        break;
                    case cAppEnums.eChatEndReason.CustomerException:
                        sReason = "CustomerException";
                        break;
                    case cAppEnums.eChatEndReason.PsychicException:
                        sReason = "PsychicException";
                        break;
                    case cAppEnums.eChatEndReason.insufficientCustomerFund:
                        sReason = "InsufficientCustomerFund";
                        break;
                    case cAppEnums.eChatEndReason.autoClose:
                        sReason = "AutoClose";
                        break;
                    case cAppEnums.eChatEndReason.IdleTimeReached:
                        sReason = "IdleTimeReached";
                        break;
                    // This member is given the same label as PsychicHungUp, so the two reasons
                    // display identically.
                    case cAppEnums.eChatEndReason.Do_Not_Charge_Customer_Wallet:
                        sReason = "PsychicHungUp";
                        break;
                    case cAppEnums.eChatEndReason.Refused_By_Customer:
                        sReason = "RefusedByCustomer";
                        break;
                    case cAppEnums.eChatEndReason.PsychicNotResponded:
                        sReason = "PsychicNotResponded";
                        break;
                    case cAppEnums.eChatEndReason.CancelledByCustomer:
                        sReason = "CancelledByCustomer";
                        break;
                    case cAppEnums.eChatEndReason.DeclineByExpert:
                        sReason = "DeclineByExpert";
                        break;
                    case cAppEnums.eChatEndReason.BeginTimeNotFound:
                        sReason = "BeginTimeNotFound";
                        break;
                    case cAppEnums.eChatEndReason.ForceClosedByExpert:
                        sReason = "ForceClosedByExpert";
                        break;
                    case cAppEnums.eChatEndReason.ManualChatEnd:
                        sReason = "ManualChatEnd";
                        break;
                    case cAppEnums.eChatEndReason.ExpertExtraIncome:
                        sReason = "ExpertExtraIncome";
                        break;
                    case cAppEnums.eChatEndReason.CustomerNotResponded:
                        sReason = "CustomerNotResponded";
                        break;
                    // UnknownReason and any unmatched value leave sReason empty, so the caller
                    // receives "".
                    case cAppEnums.eChatEndReason.UnknownReason:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatEndReason", ex);
            }
            return sReason;
        }
        public string GetChatRating(int nRating)
        {
            string sStatus = "";
            try
            {
                // Ratings 0 and 4 both give "Good"; any value outside 0 to 5, such as -1 or 6,
                // gives "NotRated".
                switch (nRating)
                {
                    case 0:
                        sStatus = "Good";
                        break;
                    case 1:
                        sStatus = "VeryBad";
                        break;
                    case 2:
                        sStatus = "Bad";
                        break;
                    case 3:
                        sStatus = "Normal";
                        break;
                    case 4:
                        sStatus = "Good";
                        break;
                    case 5:
                        sStatus = "Superb";
                        break;
                    default:
                        sStatus = "NotRated";
                        break;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatRating", ex);
            }
            return sStatus;
        }
        public string GetUnixDateToDisplayDate(long lUnixDate)
        {
            string sDisplayDate = "";
            DateTime dDateTime = DateTime.MinValue;
            try
            {
                // The converter turns the Unix value into a DateTime, which is shifted to the
                // machine's local zone before formatting, so the shown day can differ from the UTC
                // day.
                dDateTime = oUnixDateTimeConvertor.ReadJson(lUnixDate).ToLocalTime();
                // In a .NET custom format the "/" is replaced by the current culture's date
                // separator, so the result is day, month and four-digit year joined by that
                // separator.
                sDisplayDate = dDateTime.ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetUnixDateToDisplayDate", ex);
            }
            return sDisplayDate;
        }

        public string GetUnixDateToDisplayTime(long lUnixDate)
        {
            string sDisplayDate = "";
            DateTime dDateTime = DateTime.MinValue;
            try
            {
                dDateTime = oUnixDateTimeConvertor.ReadJson(lUnixDate).ToLocalTime();
                // "t" is the current culture's short time pattern, so hour style and AM/PM depend
                // on the machine's culture.
                sDisplayDate = dDateTime.ToString("t");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetUnixDateToDisplayTime", ex);
            }
            return sDisplayDate;
        }

        /// <summary>
        /// Returns null when no transcript text is obtained or an exception occurs before the list
        /// is created; once text is present it returns a list, which stays empty if the JSON cannot
        /// be parsed or holds no messages.
        /// </summary>
        public List<cFullChatHistory> GetChatHistory(int nExpertId, int sCustomerId, string sChatId, string sCustomerName)
        {
            List<cFullChatHistory> oListFullChatHistories = null;
            try
            {
                // The configured value is a format template whose placeholders are filled in order
                // with a user ID, the customer ID and the chat ID.
                var sJsonUrl = Convert.ToString(ConfigurationManager.AppSettings["psychic_chat_transcript_api"]);
                var sGetUrl = "";
                // The first attempt uses the logged-in user's PsychicId; the retry below uses the
                // nExpertId argument in the same slot.
                sGetUrl = string.Format(sJsonUrl, GlobalObjects.usr.PsychicId, sCustomerId, sChatId);
                // Both attempts download to the same local path, so a successful second attempt
                // overwrites whatever the first one left.
                var isValid = GetChathistoryFromCDN(sGetUrl);
                if (!isValid)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Chat transcript name validation failed use older version");
                    sGetUrl = string.Format(sJsonUrl, nExpertId, sCustomerId, sChatId);
                    isValid = GetChathistoryFromCDN(sGetUrl);
                    if (!isValid)
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("getting chat transcript json failed from CDN");
                    }
                }
                string sResult = "";
                if (isValid)
                {
                    // Reads the file that the successful download just wrote, waits one second,
                    // then deletes it so the next call starts without a stale transcript.
                    sResult = File.ReadAllText(GlobalObjects.GetChatHistoryJsonPath());
                    Thread.Sleep(1000);
                    File.Delete(GlobalObjects.GetChatHistoryJsonPath());
                }
                else
                {
                    // The API fallback fills its route template in a different order from the CDN
                    // URL: expert ID, chat ID, then customer ID.
                    var sApiName = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetFullChatHistory),
                       nExpertId, sChatId, sCustomerId);
                    sResult = GlobalObjects.oCallApi.PostRequest("", sApiName, cAppEnums.RequestType.GET, true);
                }
                if (!string.IsNullOrEmpty(sResult))
                {
                    oListFullChatHistories = new List<cFullChatHistory>();

                    // The transcript is expected to be a JSON object whose property values are
                    // arrays of message objects; messages are added in property order, then array
                    // order.
                    foreach (KeyValuePair<string, JToken> item in JObject.Parse(sResult))
                    {
                        // A property whose value is not an array fails to parse here and is
                        // skipped alone, while the other properties are still read.
                        try
                        {
                            JArray arrJObject = JArray.Parse((item.Value).ToString());
                            foreach (JObject joMessage in arrJObject)
                            {
                                // A message that fails to deserialize is logged and dropped, and
                                // the rest of its array is still processed.
                                try
                                {
                                    cFullChatHistory oMessage = JsonConvert.DeserializeObject<cFullChatHistory>(joMessage.ToString());
                                    // A message counts as the expert's only when its userId equals
                                    // the logged-in user's PsychicId; all other messages take the
                                    // display name passed in as sCustomerName.
                                    oMessage.IsExpert = oMessage.userId == GlobalObjects.usr.PsychicId;
                                    if (!oMessage.IsExpert)
                                    {
                                        oMessage.name = sCustomerName;
                                    }
                                    oListFullChatHistories.Add(oMessage);
                                }
                                catch (Exception ex)
                                {
                                    GlobalObjects.oLogWriterNew.WriteLogVerbose("api: chatDetailsApi; MessageDeserializeObject", ex);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatHistory", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatHistory", ex);
            }
            return oListFullChatHistories;
        }
        /// <summary>
        /// Returns true only when the download manager reports Success for the given URL; any other
        /// status, or an exception, gives false.
        /// </summary>
        private bool GetChathistoryFromCDN(string sJsonUrl)
        {
            bool isValid = false;
            try
            {
                DownloadManager oDownloadManager = new DownloadManager();
                cAppEnums.eDownloadStatus nDownloadStatus = oDownloadManager.DownloadFileFromURL(sJsonUrl, GlobalObjects.GetChatHistoryJsonPath());
                if (nDownloadStatus == cAppEnums.eDownloadStatus.Success)
                {
                    isValid = true;
                }
                return isValid;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exception:cChatHistoryUtils=>GetChatHistoryPath", ex);
                return isValid;
            }
            finally
            {
            }
        }
    }
}
