/*
 * Loads the missed calls and missed chats of the last three days into two bound lists, lets the
 * user open a preference popup for an entry, and drops entries once their customer is reached. The
 * constructor wires a BackgroundWorker and the static reach-out event, then starts a load. The
 * worker sends two GET requests, and each reply whose code is Success goes to
 * FillMissedCallDetaisl, whose flag picks the call list or the chat list. Filling runs through the
 * UI dispatcher: it rebuilds the chosen collection, sets its "found" flag and counts call entries
 * in nCallCount. On completion that count picks the starting tab and Refresh is enabled again.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using MeldeRix.View;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace MeldeRix.ViewModel
{
    public class MissedCallChatViewModel : BaseNotifyViewModel
    {
        #region Variable        
        /// <summary>
        /// Missed-call entries shown on the call tab; rebuilt on each load and shrunk by the
        /// reach-out event.
        /// </summary>
        private ObservableCollection<cMissedResult> _lstResult;
        /// <summary>
        /// Missed-chat entries shown on the chat tab; same life cycle as the call list.
        /// </summary>
        private ObservableCollection<cMissedResult> _lstResultChat;
        /// <summary>
        /// Number of call entries added during the current load; reset by LoadResultData and read
        /// on completion to pick the tab.
        /// </summary>
        int nCallCount = 0;
        /// <summary>
        /// False while a load is running and true once it completes, so Refresh can't be pressed
        /// mid-load.
        /// </summary>
        private bool _IsEnableRefresh;
        /// <summary>
        /// True when the call list has at least one entry; recomputed after every fill or removal.
        /// </summary>
        private bool _IsMissedCallFound;
        private bool _IsMissedChatFound;
        /// <summary>
        /// Tab index set on completion: 0 for calls, 1 for chats.
        /// </summary>
        private int _nSelectedTab;
        /// <summary>
        /// False from the start of each load until the worker completes.
        /// </summary>
        private bool _isDataLoaded;
        /// <summary>
        /// The one worker used for every load; created once in the constructor and reused by
        /// LoadResultData.
        /// </summary>
        private BackgroundWorker bgLoadData;
        #endregion

        #region Property
        public ObservableCollection<cMissedResult> lstResult
        {
            set
            {
                _lstResult = value;
                OnPropertyChanged("lstResult");
            }
            get
            {
                return _lstResult;
            }
        }

        public ObservableCollection<cMissedResult> lstResultChat
        {
            set
            {
                _lstResultChat = value;
                OnPropertyChanged("lstResultChat");
            }
            get
            {
                return _lstResultChat;
            }
        }

        public bool IsEnableRefresh
        {
            get { return _IsEnableRefresh; }
            set
            {
                _IsEnableRefresh = value;
                OnPropertyChanged("IsEnableRefresh");
            }
        }

        public bool IsMissedCallFound
        {
            get { return _IsMissedCallFound; }
            set
            {
                _IsMissedCallFound = value;
                OnPropertyChanged("IsMissedCallFound");
            }
        }

        public bool IsMissedChatFound
        {
            get { return _IsMissedChatFound; }
            set
            {
                _IsMissedChatFound = value;
                OnPropertyChanged("IsMissedChatFound");
            }
        }

        public int nSelectedTab
        {
            get { return _nSelectedTab; }
            set
            {
                _nSelectedTab = value;
                OnPropertyChanged("nSelectedTab");
            }
        }

        public bool isDataLoaded
        {
            get { return _isDataLoaded; }
            set { _isDataLoaded = value; OnPropertyChanged("isDataLoaded"); }
        }
        #endregion

        #region Button Event

        public ICommand ViewCommand
        {
            // The command parameter is expected to be the chosen cMissedResult; ViewCommandClick
            // ignores any other object.
            get { return new DelegateCommand(ViewCommandClick, (Window) => CanExecute); }
        }

        public ICommand ViewChatCommand
        {
            get { return new DelegateCommand(ViewChatCommandClick, (Window) => CanExecute); }
        }


        /// <summary>
        /// Each get returns a new DelegateCommand; Refresh simply starts another load.
        /// </summary>
        public ICommand RefreshCommand { get { return new DelegateCommand(Refresh_Click, (Window) => CanExecute); } }
        private void Refresh_Click(object obj)
        {
            try
            {
                LoadResultData();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at Refresh_Click : ", exp);
            }
        }
        #endregion


        public MissedCallChatViewModel()
        {
            try
            {
                // Both collections exist before the first load, so the fill code and the reach-out
                // handler never meet a null list.
                isDataLoaded = false; lstResult = new ObservableCollection<cMissedResult>();
                lstResultChat = new ObservableCollection<cMissedResult>();
                bgLoadData = new BackgroundWorker();
                // DoWork does the requests off the UI thread; RunWorkerCompleted restores the view
                // state afterwards.
                bgLoadData.DoWork += BgLoadData_DoWork;
                bgLoadData.RunWorkerCompleted += BgLoadData_RunWorkerCompleted;

                // Paired with RemoveReachoutHandler; without that call the handler keeps running
                // for a closed window.
                GlobalObjects.eMissedCallChatReachout += GlobalObjects_eMissedCallChatReachout;
                // The first load starts as soon as the view model is built.
                LoadResultData();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at in construcotr : ", exp);
            }
        }

        /// <summary>
        /// Stops listening to the static reach-out event; the window calls it when it closes, so
        /// each open window has exactly one handler.
        /// </summary>
        public void RemoveReachoutHandler()
        {
            try
            {
                GlobalObjects.eMissedCallChatReachout -= GlobalObjects_eMissedCallChatReachout;
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at RemoveReachoutHandler : ", exp);
            }
        }

        /// <summary>
        /// Runs when a customer is reached; it removes that customer's entry from the call list or
        /// the chat list, chosen by IsCall, so the list shrinks without a reload. The window
        /// unsubscribes through RemoveReachoutHandler when it closes.
        /// </summary>
        private void GlobalObjects_eMissedCallChatReachout(bool IsCall, int nPrefId)
        {
            try
            {
                // The flag from the event decides which of the two lists is searched for the
                // customer's prefid.
                if (IsCall == true)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () =>
                    {
                        try
                        {
                            // Every entry with this prefid goes, however many the customer has. The
                            // removal runs on the UI thread because the ObservableCollection is
                            // bound to the view.
                            foreach (cMissedResult oReached in lstResult.Where(X => X.prefid == nPrefId).ToList())
                                lstResult.Remove(oReached);
                            // Recomputed so the empty-state flag follows the shrinking list;
                            // removing the last entry turns it false.
                            IsMissedCallFound = lstResult.Count > 0;
                        }
                        catch (Exception exp)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at GlobalObjects_eMissedCallChatReachout : ", exp);
                        }
                    });
                }
                else
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () =>
                    {
                        try
                        {
                            // Same removal for chats: all entries with this prefid are copied with
                            // ToList first, so the collection is not changed while it is being
                            // enumerated.
                            foreach (cMissedResult oReached in lstResultChat.Where(X => X.prefid == nPrefId).ToList())
                                lstResultChat.Remove(oReached);
                            IsMissedChatFound = lstResultChat.Count > 0;
                        }
                        catch (Exception exp)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at GlobalObjects_eMissedCallChatReachout : ", exp);
                        }
                    });
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at GlobalObjects_eMissedCallChatReachout : ", exp);
            }
        }

        internal void LoadResultData()
        {
            try
            {
                cUIThread.UIThread(Application.Current.Dispatcher, () =>
                {
                    // Shows the loading state and disables Refresh before the worker starts.
                    isDataLoaded = false; IsEnableRefresh = false;
                });
                // Reset before the worker runs, since FillMissedCallDetaisl only ever adds to this
                // count.
                nCallCount = 0;
                // If the worker is still busy, RunWorkerAsync throws InvalidOperationException;
                // the catch below logs it and the running load goes on.
                bgLoadData.RunWorkerAsync();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at LoadResultData : ", exp);
            }
        }

        private void BgLoadData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Opens the call tab when the load added at least one call entry; with 0 calls and
                // 2 chats, for example, the chat tab (1) is chosen.
                if (nCallCount > 0) nSelectedTab = 0; else nSelectedTab = 1;

                // Runs even when a request failed, because DoWork catches its own exceptions, so
                // the view always leaves its loading state.
                cUIThread.UIThread(Application.Current.Dispatcher, () =>
                   {
                       isDataLoaded = true; IsEnableRefresh = true;
                   });
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at BgLoadData_RunWorkerCompleted: ", exp);
            }

        }
        private void BgLoadData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Both requests share one window: now in UTC back to exactly three days earlier,
                // each passed as Unix time through ToUnixTime.
                DateTime dtCurrentUTC = DateTime.UtcNow;
                DateTime dtTimeFrom = dtCurrentUTC.AddDays(-3);

                // The call URL template takes the window start and end; the chat template below
                // also takes PsychicId first.
                string strRequestUrl = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetMissedCallDetails), GlobalObjects.ToUnixTime(dtTimeFrom), GlobalObjects.ToUnixTime(dtCurrentUTC));
                string strResultData = GlobalObjects.oCallApi.PostRequest("", strRequestUrl, cAppEnums.RequestType.GET);
                GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format("strResultData {0}", strResultData));
                // A reply that is not valid JSON makes JObject.Parse throw; the outer catch logs
                // it, and the chat request is then not made in that run.
                JObject oJObjResult = JObject.Parse(strResultData);
                if (oJObjResult != null)
                {
                    // Only a code equal to ResponseCode.Success is filled; then the whole reply
                    // string is deserialized a second time into the typed root.
                    if (Convert.ToInt32(oJObjResult["code"]) == (int)ResponseCode.Success)
                    {
                        MissedCallRoot oMissedCallRoot = JsonConvert.DeserializeObject<MissedCallRoot>(strResultData);
                        // true routes the items into the call list and counts them in nCallCount.
                        FillMissedCallDetaisl(oMissedCallRoot, true);
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at location api Response : " + Convert.ToString(strResultData));
                    }
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at location api Response : " + Convert.ToString(strResultData));
                }

                #region MissedChat
                string strRequestUrlChat = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetMissedChatDetails), GlobalObjects.usr.PsychicId, GlobalObjects.ToUnixTime(dtTimeFrom), GlobalObjects.ToUnixTime(dtCurrentUTC));
                string strResultDataChat = GlobalObjects.oCallApi.PostRequest("", strRequestUrlChat, cAppEnums.RequestType.GET);
                GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format("strResultDataChat {0}", strResultDataChat));
                JObject oJObjResultChat = JObject.Parse(strResultDataChat);
                if (oJObjResultChat != null)
                {
                    if (Convert.ToInt32(oJObjResultChat["code"]) == (int)ResponseCode.Success)
                    {
                        // The chat reply is read with the same MissedCallRoot shape as calls;
                        // false routes it into the chat list.
                        MissedCallRoot oMissedCallRoot = JsonConvert.DeserializeObject<MissedCallRoot>(strResultDataChat);
                        FillMissedCallDetaisl(oMissedCallRoot, false);
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at location api Response : " + Convert.ToString(strResultDataChat));
                    }
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at location api Response : " + Convert.ToString(strResultDataChat));
                }
                #endregion
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at BgLoadData_DoWork : ", exp);
            }
        }

        private void FillMissedCallDetaisl(MissedCallRoot oMissedCallRoot, bool IsCall)
        {
            try
            {
                // A null root leaves both the list and its flag as they were, so the previous
                // entries stay on screen.
                if (oMissedCallRoot != null)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () =>
                    {
                        try
                        {
                            // Only the list named by IsCall is cleared, so a call reload never
                            // touches chat entries and vice versa.
                            if (IsCall == true)
                            {
                                lstResult.Clear();
                            }
                            else
                            {
                                lstResultChat.Clear();
                            }

                            // If result or data is null, the access throws; the catch below logs
                            // it and the flags are still set from the now-empty list.
                            if (oMissedCallRoot.result.data.items != null)
                            {
                                long lValue = 0;
                                // Each item has its own try, so one bad item is logged and skipped
                                // while the rest are still added.
                                oMissedCallRoot.result.data.items.ForEach(X =>
                                {
                                    try
                                    {
                                        cMissedResult oCMissedResult = new cMissedResult();
                                        oCMissedResult.caluid = X.id;
                                        oCMissedResult.prefid = X.prefid;
                                        oCMissedResult.cname = X.cname;
                                        oCMissedResult.reqdate = X.reqdate;                                    
                                        // prefid fills both prefid and CustomerId; the reach-out
                                        // event and the caller-details request both key on prefid.
                                        oCMissedResult.CustomerId = X.prefid;
                                        oCMissedResult.CustomerCallId = X.callId;
                                        // reqdate goes through a string so any numeric or text
                                        // form parses; when it fails, sDateTime stays unset and
                                        // reqdate keeps the raw value.
                                        if (Int64.TryParse(Convert.ToString(X.reqdate), out lValue))
                                        {
                                            oCMissedResult.reqdate = lValue;
                                            // The Unix time becomes a UTC DateTime, then local
                                            // time, printed with a leading space and four spaces
                                            // before the time, e.g. " 05 Mar 2024    02:30 PM".
                                            oCMissedResult.sDateTime = UtcToLocalDateTime(GlobalObjects.UnixTimeToDateTime(lValue)).ToString(" dd MMM yyyy    hh:mm tt");
                                        }

                                        if (IsCall == true)
                                        {
                                            lstResult.Add(oCMissedResult);
                                            // Only call entries are counted; this count alone
                                            // decides the starting tab.
                                            nCallCount = nCallCount + 1;
                                        }
                                        else
                                        {
                                            lstResultChat.Add(oCMissedResult);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at FillMissedCallDetaisl : ");
                                    }
                                });
                            }
                        }
                        catch (Exception exp)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at FillMissedCallDetaisl : ", exp);
                        }
                        // Set outside the inner try, so the flag matches the list even after a
                        // mid-fill failure.
                        if (IsCall == true)
                            IsMissedCallFound = lstResult.Count > 0;
                        else
                            IsMissedChatFound = lstResultChat.Count > 0;
                    });
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at FillMissedCallDetaisl : ", exp);
            }
        }

        /// <summary>
        /// Builds the chat list from a MissedChatRoot instead, where result is the item list itself
        /// and the fields are named differently.
        /// </summary>
        private void FillMissedChatDetails(MissedChatRoot oMissedChatRoot)
        {
            try
            {
                if (oMissedChatRoot != null)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () =>
                    {
                        try
                        {
                            lstResultChat.Clear();
                            if (oMissedChatRoot.result != null)
                            {
                                long lValue = 0;
                                oMissedChatRoot.result.ForEach(X =>
                                {
                                    try
                                    {
                                        // Chats with missedChatReply equal to 1 are left out; any
                                        // other value, 0 included, is listed.
                                        if (X.missedChatReply != 1)
                                        {
                                            cMissedResult oCMissedResult = new cMissedResult();
                                            oCMissedResult.caluid = X.id;
                                            oCMissedResult.prefid = X.prefId;
                                            oCMissedResult.cname = X.customerName;
                                            // Here CustomerId comes from customerId rather than
                                            // prefId, and CustomerCallId is never set.
                                            oCMissedResult.CustomerId = X.customerId;
                                            // The date comes from inviteDate and is converted and
                                            // formatted the same way as in the call fill.
                                            if (Int64.TryParse(Convert.ToString(X.inviteDate), out lValue))
                                            {
                                                oCMissedResult.reqdate = lValue;
                                                oCMissedResult.sDateTime = UtcToLocalDateTime(GlobalObjects.UnixTimeToDateTime(lValue)).ToString(" dd MMM yyyy    hh:mm tt");
                                            }
                                            lstResultChat.Add(oCMissedResult);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at FillMissedCallDetaisl : ");
                                    }
                                });
                            }
                            // Set inside the try, unlike the call fill, so an exception before
                            // this line leaves the flag unchanged.
                            IsMissedChatFound = lstResultChat.Count > 0;
                        }
                        catch (Exception exp)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at FillMissedChatDetails : ", exp);
                        }
                    });
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at FillMissedChatDetails : ", exp);
            }
        }

        private void ViewCommandClick(object obj)
        {
            try
            {
                // Anything other than a cMissedResult is ignored without a message.
                if (obj is cMissedResult)
                {
                    cMissedResult oSelectedlstResult = obj as cMissedResult;
                    // Caller details are fetched by the entry's prefid, and the request runs on
                    // the calling thread.
                    string strRequestUrl = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetCallerDetails), oSelectedlstResult.prefid);
                    string strResultData = GlobalObjects.oCallApi.PostRequest("", strRequestUrl, cAppEnums.RequestType.GET);
                    JObject oJObjResult = JObject.Parse(strResultData);
                    if (oJObjResult != null)
                    {
                        if (Convert.ToInt32(oJObjResult["code"]) == (int)ResponseCode.Success)
                        {
                            // Only the "data" member of the reply is deserialized into the
                            // preference object passed to the popup.
                            CallPrefrenceData oCallPrefrenceData = JsonConvert.DeserializeObject<CallPrefrenceData>(Convert.ToString(oJObjResult["data"]));
                            // Passes the entry's identifiers and the preferences; the final true
                            // marks a call, and the chat command passes false.
                            cDialogNotifier.ShowMissedCallChatPopup(oSelectedlstResult.prefid, oSelectedlstResult.caluid,
                                oSelectedlstResult.CustomerId, oCallPrefrenceData, oSelectedlstResult.CustomerCallId, true);
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("ViewCommandClick Error at location api Response : " + strResultData);
                            // A failure code or unreadable data shows an error dialog; an
                            // exception is only logged.
                            cDialogNotifier.MessageDialog("Call Preference", Convert.ToInt32(cAppEnums.eMessageType.Error), "Unable to load call preference Information.", "OK");
                        }
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("ViewCommandClick  Error at location api Response : " + strResultData);
                        cDialogNotifier.MessageDialog("Call Preference", Convert.ToInt32(cAppEnums.eMessageType.Error), "Unable to load call preference Information.", "OK");
                    }
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at ViewCommandClick : ", exp);
            }
        }

        /// <summary>
        /// Uses the same caller-details request as ViewCommandClick, changing only the dialog
        /// wording and the popup's final flag.
        /// </summary>
        private void ViewChatCommandClick(object obj)
        {
            try
            {
                if (obj is cMissedResult)
                {
                    cMissedResult oSelectedlstResult = obj as cMissedResult;
                    string strRequestUrl = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetCallerDetails), oSelectedlstResult.prefid);
                    string strResultData = GlobalObjects.oCallApi.PostRequest("", strRequestUrl, cAppEnums.RequestType.GET);
                    JObject oJObjResult = JObject.Parse(strResultData);
                    if (oJObjResult != null)
                    {
                        if (Convert.ToInt32(oJObjResult["code"]) == (int)ResponseCode.Success)
                        {
                            CallPrefrenceData oCallPrefrenceData = JsonConvert.DeserializeObject<CallPrefrenceData>(Convert.ToString(oJObjResult["data"]));
                            // false opens the popup in chat mode for the selected entry.
                            cDialogNotifier.ShowMissedCallChatPopup(oSelectedlstResult.prefid, oSelectedlstResult.caluid,
                                oSelectedlstResult.CustomerId, oCallPrefrenceData, oSelectedlstResult.CustomerCallId, false);
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("ViewCommandClick Error at location api Response : " + strResultData);
                            cDialogNotifier.MessageDialog("Chat Preference", Convert.ToInt32(cAppEnums.eMessageType.Error), "Unable to load chat preference Information.", "OK");
                        }
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("ViewCommandClick  Error at location api Response : " + strResultData);
                        cDialogNotifier.MessageDialog("Chat Preference", Convert.ToInt32(cAppEnums.eMessageType.Error), "Unable to load chat preference Information.", "OK");
                    }
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at ViewChatCommandClick : ", exp);
            }
        }

        private DateTime UtcToLocalDateTime(DateTime dtUTC)
        {
            // Fallback result: if the conversion throws, the current local time is returned
            // instead.
            DateTime dtLocal = DateTime.Now;
            try
            {
                dtLocal = dtUTC;
                // ToLocalTime leaves a value of Local kind unchanged and treats an Unspecified
                // kind as UTC.
                dtLocal = dtUTC.ToLocalTime();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Error at UtcToLocalDateTime : ", exp);
            }

            return dtLocal;
        }
    }
}
