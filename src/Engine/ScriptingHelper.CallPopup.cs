/*
 * Handles an incoming call. It logs the call details, plays the notify sound and marks the expert
 * busy, then asks the caller-details API for the preference data and shows the call dialog with
 * that data, or without it when the API does not report success. Failures are logged, not
 * rethrown.
 */
using System;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Media;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;

namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        public void callingpopup(dynamic CustomerPhone, dynamic CustomerId, dynamic CallRequestDate, dynamic CallPlateForm, dynamic CallMin, dynamic CallId, dynamic Customer, dynamic PrefrenceId)
        {
            try
            {
                GlobalObjects.oLogWriterNew.LogInfo("On the Call : Preferce id " + CustomerPhone + "|" + CustomerId + "|" + CallRequestDate + "|" + CallPlateForm + "|" + CallMin + "|" + PrefrenceId);

                // A null or zero platform becomes 0. The value is then cast to the Platform enum,
                // so a number with no named member shows as its digits.
                int platformMode = (CallPlateForm != null && CallPlateForm != 0)
                     ? Convert.ToInt32(CallPlateForm)
                     : 0;

                // The sound and the busy status come before the API request, so they happen even
                // if the request or parsing fails.
                showCallPopup(Convert.ToInt32(CallId), Convert.ToString(Customer), true);

                string PreferecId = Convert.ToString(PrefrenceId);

                // The endpoint template named by the enum title is filled with the preference id.
                // A body that is not JSON throws, and the catch below logs it, so no dialog is
                // shown.
                JObject response = JObject.Parse(GlobalObjects.oCallApi.GetRequest(string.Format(cEnumHelper.TitleOf(MeldeRix.Engine.Base.cAppEnums.ApiPsychidDetails.GetCallerDetails), PreferecId), "", true));

                // Success is read from the body's "Status" field. If that field is missing it
                // converts to 0, so the fallback branch runs.
                if ((Convert.ToInt32(response["Status"]) == 200))
                {
                    // The "Data" token is turned back into text and then deserialized into the
                    // preference type.
                    CallPrefrenceData PreferenceResponseData = JsonConvert.DeserializeObject<CallPrefrenceData>(Convert.ToString(response["Data"]));
                    cDialogNotifier.ShowCallPopup(Convert.ToString(CustomerPhone), Convert.ToString(CustomerId), Convert.ToString(CallRequestDate),
                        Convert.ToString((MeldeRix.Engine.Base.cAppEnums.Platform)platformMode), Convert.ToString(CallMin), Convert.ToString(CallId), PreferenceResponseData);
                }
                else
                {
                    // Fallback passes no call id and no preference data.
                    cDialogNotifier.ShowCallPopup(Convert.ToString(CustomerPhone), Convert.ToString(CustomerId), Convert.ToString(CallRequestDate),
                        Convert.ToString((MeldeRix.Engine.Base.cAppEnums.Platform)platformMode), Convert.ToString(CallMin));
                }

            }
            catch (Exception Ex)
            {
                GlobalObjects.oLogWriterNew.LogException("On the Call PopUp : ", Ex);
            }
        }

        /// <summary>
        /// An incoming call: the call sound plays and the call is recorded with the expert's
        /// status as on a call (IsBusy) or not, as callingendpopup does at the call's end.
        /// </summary>
        private void showCallPopup(int CallId, string Customer, bool IsBusy)
        {
            try
            {
                GlobalObjects.PlaySound(cAppEnums.SoundFileName.CallNotify, false);
                // This runs after PlaySound in the same try, so if the sound throws, the status is
                // not set.
                SetExpertStatusAsPerCallStatus(Convert.ToString(CallId), Customer, IsBusy);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("showCallPopup", ex);
            }
        }
    }
}
