/*
 * Fetches pending question-hire offers and shows a notice window for each one still open.
 * unReadQuestionHire calls FetchQuestionHire on the UI dispatcher when the unread count is at
 * least one. FetchQuestionHire reads the hire list from the API and skips deleted offers. For each
 * offer whose flag is false and whose expiry day has not passed, it builds a QuestionHire and
 * shows a frmHireCount. The expiry window comes from the QuestionExpireTime app setting, kept in a
 * static field that each new instance reads again.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.View;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;

namespace MeldeRix.Models
{
    class QuestionHireCount
    {
        frmHireCount frmNewHire;
        UnixDateTimeConvertor uxDateTime;
        public static string QExpireTime;
        public QuestionHireCount()
        {
            QExpireTime = Convert.ToString(ConfigurationManager.AppSettings["QuestionExpireTime"]);

            uxDateTime = new UnixDateTimeConvertor();
        }

        /// <summary>
        /// A count of zero or less does nothing; the count is used only for this check.
        /// </summary>
        public void unReadQuestionHire(int hireCount)
        {
            if(hireCount >= 1)
            {
                cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, () =>
                {
                    try
                    {
                        FetchQuestionHire(GlobalObjects.usr.PsychicId);
                    }
                    catch (Exception ex)
                    {
                        GlobalObjects.oLogWriterNew.LogException("unReadQuestionHire", ex);
                    }
                    
                });
                
            }
        }

        public void FetchQuestionHire(int userId)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("New Question hire count");
                string data = "";
                
                data = GlobalObjects.oCallApi.GetRequest(cAppEnums.ApiHire.hireCount, "", true);

                if (string.IsNullOrEmpty(data) == true)
                    return;

                JObject oRoot = JObject.Parse(data);
                // Both the transport HttpStatus and the body Status must equal Success before the
                // Result array is read.
                if (Convert.ToInt32(oRoot["HttpStatus"]) != (int)ResponseCode.Success)
                    return;

                if (Convert.ToInt32(oRoot["Status"]) == (int)ResponseCode.Success)
                {
                    JArray RootArray = JArray.Parse(Convert.ToString(oRoot["Result"]));

                    int rootArrayCount = RootArray.Count;
                    if (rootArrayCount > 0)
                    {
                        for (int i = 0; i < rootArrayCount; i++)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Notification " + rootArrayCount + "" ?? "");

                            bool flag = Convert.ToBoolean(RootArray[i]["Offer"]["flag"]);
                            bool deleteflag = Convert.ToBoolean(RootArray[i]["Offer"]["deleteflag"]);
                            // A missing or non-numeric QuestionDatetime throws here. The outer
                            // catch then ends the whole loop instead of skipping just this offer.
                            long QuestionDatetime = Int64.Parse(Convert.ToString(RootArray[i]["Offer"]["QuestionDatetime"]));
                           
                            DateTime Qtime = uxDateTime.ReadJson(QuestionDatetime).ToLocalTime();
                            // QExpireTime gives the hours after the question time. A missing
                            // setting is null, which Convert.ToInt32 turns into 0, while
                            // non-numeric text throws.
                            DateTime Exptime = Qtime.AddHours(Convert.ToInt32(QExpireTime));

                            if (deleteflag == true)
                                continue;

                            if (flag == false)
                            {
                                // Compared by date only: a question asked at 10:00 with a 24-hour
                                // window expires at 10:00 the next day, but it is still shown
                                // until that day ends.
                                if (Exptime.Date >= DateTime.Now.Date)
                                {
                                    QuestionHire queHire = new QuestionHire();
                                    queHire.ClientId = Convert.ToInt32(RootArray[i]["Offer"]["Client"]["ClientId"]);
                                    queHire.ClientName = Convert.ToString(RootArray[i]["Offer"]["Client"]["ClientName"]);
                                    queHire.hirePrice = Convert.ToDecimal(RootArray[i]["Offer"]["AstrologerCharge"]);
                                    queHire.PsychicId = userId;
                                    queHire.Question = Convert.ToString(RootArray[i]["Offer"]["Question"]);
                                    queHire.QuestionCategory = Convert.ToInt32(RootArray[i]["Offer"]["QuestionCategory"]["Id"]);
                                    long QuestionDate = Int64.Parse( Convert.ToString(RootArray[i]["Offer"]["QuestionDatetime"]));
                                    queHire.QuestionDate = uxDateTime.ReadJson(QuestionDate).ToLocalTime();
                                    queHire.NotificationCount = queHire.NotificationCount + 1;
                                    queHire.RespondDate = queHire.QuestionDate.AddHours(Convert.ToInt32(QExpireTime));      
                                    queHire.LastNotificationTime = DateTime.Now;
                                    // Reminders are set three hours after now, while RespondDate
                                    // uses the configured window.
                                    queHire.NextNotificationTime = queHire.LastNotificationTime.AddHours(3);
                                    queHire.offerId = Convert.ToInt32(RootArray[i]["Offer"]["Id"]);
                                    GlobalObjects.oLogWriterNew.WriteLogVerbose("chatdata is not null");

                                    // Each qualifying offer opens its own window; frmNewHire keeps
                                    // only the most recent one and is cleared in finally.
                                    cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, () =>
                                    {
                                        try
                                        {
                                            frmNewHire = new frmHireCount();

                                            frmNewHire.EmailHireCount(queHire.ClientName, queHire.Question, queHire.QuestionDate, queHire.RespondDate);


                                            frmNewHire.Show();
                                        }
                                        catch (Exception ex)
                                        {
                                            GlobalObjects.oLogWriterNew.LogException("NewHire (Dispatcher)", ex);
                                        }
                                    });
                                }
                            }
                            // Runs for every offer that is not deleted, including offers with flag
                            // true or past their expiry, so one fetch can play the sound several
                            // times.
                            GlobalObjects.PlaySound(cAppEnums.SoundFileName.EmailHire, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("FetchNewHireEmails", ex);
            }
            finally
            {
                frmNewHire = null;
                
            }
        }
    }
}
