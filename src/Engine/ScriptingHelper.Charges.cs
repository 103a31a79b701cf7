/*
 * Methods the embedded browser page calls to report chat charges and chat-state changes; each one
 * returns null and logs any exception rather than passing it on. They read and update the shared
 * session held in GlobalObjects.usr, push results back into the page with room-scoped script
 * calls, and move window work onto the UI thread.
 */
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.View;
using CefSharp;
using Microsoft.Win32.TaskScheduler;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Threading;
using TAFactory.IconPack;

namespace MeldeRix.Engine
{
	public partial class ScriptingHelper
	{
		public object chargesExtste(int minutes)
		{
			try
			{
				// The script waits for the page to finish loading, so a call made during
				// navigation still reaches the page.
				_browser.ExecuteScriptAsyncWhenPageLoaded(
					$"OnChargeExtendSuccess({GlobalObjects.usr.roomId},{minutes})", true);
			}
			catch (Exception x)
			{
				GlobalObjects.oLogWriterNew.LogException("chargesExtste :::: ", x);
			}
			return null;
		}

		public object Click2CallStatus(bool status)
		{
			try
			{
				// The end-chat window must be created on the UI thread, so the whole check runs in
				// this callback.
				CommonSet.I().ExecuteCustomMethodOnUi(() =>
				{
					try
					{
						GlobalObjects.usr.IsClientWentOffline = false;
						if (status && GlobalObjects.usr.IsClientWentOffline == false && GlobalObjects.usr.ChatFlag == 1)
						{
							GlobalObjects.oLogWriterNew.WriteLogVerbose("Psychic_LeaveRoom_Browser_System");
							GlobalObjects.usr.IsClientWentOffline = true;
							GlobalObjects.IsMessageReceived = false;

							// Only one end-chat window exists at a time; the Closed handler clears
							// the field so a later call can open a new one.
							if ((null == frmEnd))
							{
								frmEnd = new MeldeRix.View.frmEndChat("psychic", 1, true, true);
								frmEnd.Show();
								frmEnd.oChatEvent += FrmEnd_oChatEvent;
								frmEnd.Closed += (oSender, oArgs) => frmEnd = null;
							}
						}
					}
					catch (System.Exception E)
					{
						GlobalObjects.oLogWriterNew.LogException("Click2CallStatus : Timer: 3", E);
					}
				});
			}
			catch (Exception x)
			{
				GlobalObjects.oLogWriterNew.LogException("GetSpiritualAreas :: Click2CallStatus ::: ", x);
			}
			return null;
		}
		public object EndChat(int chatStatus)
		{
			try
			{
				GlobalObjects.oLogWriterNew.WriteLogVerbose("End Chat Psychic called ::" + chatStatus);

				// Only PsychicHungUp is forwarded; any other status is logged and otherwise
				// ignored.
				if (chatStatus == (int)MeldeRix.Engine.Base.cAppEnums.eChatEndNotifier.PsychicHungUp)
				{
					EndChat(MeldeRix.Engine.Base.cAppEnums.eChatEndNotifier.PsychicHungUp, false);
				}
			}
			catch (Exception x)
			{
				GlobalObjects.oLogWriterNew.LogException("End Chat Psychic :: EndChat ::: ", x);
			}
			return null;
		}

		public object start_transcation(double charges)
		{
			{
				// The flag is set before the work and is not cleared in this method.
				GlobalObjects.IsTranscationProcess = true;
				try
				{
					// Example: a rate of 1.5 and charges of 2.3 give 3.45; for currency id 1 this
					// is rounded up to 4.
					double convertedCharge = GlobalObjects.usr.ForexRate * charges;
					if (1 == GlobalObjects.usr.ForexRateCurrencyId)
					{
						convertedCharge = Math.Ceiling(GlobalObjects.usr.ForexRate * charges);
					}
					// The balance is written with a point, whatever the machine's culture, so a
					// fraction stays one script argument.
					CefSharp.WebBrowserExtensions.ExecuteScriptAsyncWhenPageLoaded(_browser, "updateClClientBalanceLowBalance(" + GlobalObjects.usr.roomId + "," + Convert.ToString(convertedCharge, System.Globalization.CultureInfo.InvariantCulture) + ")", true);


					// The server gets the charge before the exchange rate is applied.
					updateChargeAPI(GlobalObjects.usr.roomId, charges);

					// Whole units the balance covers: a balance of 10, a rate of 1.5 and charges
					// of 2 give 10 / 3, which is floored to 3.
					string Paid_time_new = Convert.ToString(Math.Floor((GlobalObjects.usr.ClientBalance / (GlobalObjects.usr.ForexRate * charges))));
					// Keeps only the text before the first point, if the formatted number has one.
					if (Paid_time_new.Contains("."))
					{
						string[] paidTimeParts = Paid_time_new.Split('.');
						GlobalObjects.usr.PaidTime = paidTimeParts[0];
					}
					else
					{
						GlobalObjects.usr.PaidTime = Paid_time_new;
					}
					GlobalObjects.usr.ClChargeUpdate = GlobalObjects.usr.ClChargeUpdate + 1;
				}
				catch (Exception x)
				{
					GlobalObjects.oLogWriterNew.LogException("Start_transcation :: " + charges, x);
				}
			}
			return null;
		}
	}
}
