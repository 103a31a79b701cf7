using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using System;
using System.Web.Script.Serialization;

namespace MeldeRix.Engine.Business
{
    /// <summary>
    /// Tells the service what a running chat room charges.
    /// </summary>
    public class roomCheckWeb
    {
        /// <summary>
        /// Posts the room's per-minute charge and free minutes, to the free route when bIsFree is
        /// set, else to the charge route. Returns the reply's body ("" when the server can't be
        /// reached).
        /// </summary>
        public string UpdateExpertDetailsAPI(string sRoomId, double dCharge, int nFreeMinutes, bool bIsFree)
        {
            string sResult = "";
            try
            {
                string sData = new JavaScriptSerializer().Serialize(new { charge = dCharge, freeMinutes = nFreeMinutes });
                string sUrl = string.Format(cEnumHelper.TitleOf(bIsFree ? cAppEnums.ApiChatFunc.free : cAppEnums.ApiChatFunc.charge), sRoomId);
                sResult = GlobalObjects.oCallApi.PostRequest(sData, sUrl, cAppEnums.RequestType.POST, true);
                GlobalObjects.oLogWriterNew.WriteLogVerbose("UpdateExpertDetailsAPI: " + sResult);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("UpdateExpertDetailsAPI", ex);
            }
            return sResult;
        }
    }
}
