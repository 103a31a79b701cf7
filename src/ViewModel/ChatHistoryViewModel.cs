/*
 * Loads the user's chat history from the web API on a background worker and turns each returned
 * item into a display row in lstResult. The constructor and RefreshCommand both go through
 * LoadResultData, which resets the flags and list and then starts the worker. BgLoadData_DoWork
 * builds the request URL, checks the JSON responseCode and passes the typed result to
 * FillChatHistoryDetails. That method marshals every property change and list insertion onto the
 * UI dispatcher. ViewChatCommand hosts a full-history view in ChatFullHistory until that view
 * raises its back event, which clears it again.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeRix.ViewModel
{
    public class ChatHistoryViewModel : BaseNotifyViewModel
    {
        /// <summary>
        /// One worker serves both the initial load and every refresh, so only one load can run at a
        /// time.
        /// </summary>
        private BackgroundWorker bgLoadData;

        #region " PROPERTIES "

        private bool _IsChatHistoryFound;
        /// <summary>
        /// False while loading and whenever the response has no items or is missing a level; true
        /// once at least one item is present.
        /// </summary>
        public bool IsChatHistoryFound
        {
            get
            {
                return _IsChatHistoryFound;
            }
            set
            {
                _IsChatHistoryFound = value; OnPropertyChanged("IsChatHistoryFound");
            }
        }

        private bool _isDataLoaded;
        /// <summary>
        /// Cleared when a load starts and set back to true only when the worker completes, even if
        /// the load failed and was only logged.
        /// </summary>
        public bool isDataLoaded
        {
            get { return _isDataLoaded; }
            set { _isDataLoaded = value; OnPropertyChanged("isDataLoaded"); }
        }

        private UserControl _ChatFullHistory;
        /// <summary>
        /// Holds the detail view shown over the list; null means the list itself is showing.
        /// </summary>
        public UserControl ChatFullHistory
        {
            get
            {
                return _ChatFullHistory;
            }

            set
            {
                _ChatFullHistory = value;
                OnPropertyChanged("ChatFullHistory");
            }
        }

        private ObservableCollection<cChatHistoryResult> _lstResult;
        public ObservableCollection<cChatHistoryResult> lstResult
        {

            get
            {
                return _lstResult;
            }
            set
            {
                _lstResult = value;
                OnPropertyChanged("lstResult");
            }
        }
        #endregion

        #region " COMMANDS "

        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                return new DelegateCommand(Refresh_Click, Window => CanExecute);
            }
        }

        public System.Windows.Input.ICommand ViewChatCommand
        {
            get
            {
                return new DelegateCommand(ViewChatCommandClick, Window => CanExecute);
            }
        }

        #endregion

        /// <summary>
        /// Wires the worker before calling LoadResultData, so the history starts loading as soon as
        /// the view model is created.
        /// </summary>
        public ChatHistoryViewModel()
        {
            try
            {
                isDataLoaded = false;
                lstResult = new ObservableCollection<cChatHistoryResult>();
                bgLoadData = new BackgroundWorker();
                bgLoadData.DoWork += BgLoadData_DoWork;
                bgLoadData.RunWorkerCompleted += BgLoadData_RunWorkerCompleted;

                LoadResultData();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> Constructor", ex);
            }
        }

        private void Refresh_Click(object obj)
        {
            try
            {
                LoadResultData();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> Refresh_Click", ex);
            }
        }

        /// <summary>
        /// Accepts only a cChatHistoryResult parameter; any other parameter is ignored. It creates
        /// a new detail view, reuses the view model the view already has as its DataContext, loads
        /// the selected row into it, and then shows the view.
        /// </summary>
        private void ViewChatCommandClick(object obj)
        {
            try
            {
                if (obj is cChatHistoryResult)
                {
                    cChatHistoryResult oResult = obj as cChatHistoryResult;
                    View.frmFullChatHistory oFullView = new View.frmFullChatHistory();
                    FullChatHistoryViewModel oFullChatHistoryViewModel = (FullChatHistoryViewModel)oFullView.DataContext;
                    // Removing the handler before adding it keeps at most one subscription on that
                    // view model, so the back event clears the view only once.
                    oFullChatHistoryViewModel.eBackToChatHistory -= OFullChatHistoryViewModel_eBackToChatHistory;

                    oFullChatHistoryViewModel.eBackToChatHistory += OFullChatHistoryViewModel_eBackToChatHistory;
                    oFullChatHistoryViewModel.LoadHistory(oResult);

                    ChatFullHistory = oFullView;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> ViewChatCommandClick", ex);
            }
        }
        private void OFullChatHistoryViewModel_eBackToChatHistory()
        {
            try
            {
                // Clearing the property removes the hosted detail view and returns the display to
                // the list.
                ChatFullHistory = null;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> OFullChatHistoryViewModel_eBackToChatHistory", ex);
            }
        }

        /// <summary>
        /// Resets the flags and clears the list on the UI dispatcher, then starts the worker. A
        /// refresh while a load is still running makes RunWorkerAsync throw
        /// InvalidOperationException, which is logged here, so no second load starts.
        /// </summary>
        internal void LoadResultData()
        {
            try
            {
                BaseClasses.cUIThread.UIThread(Application.Current.Dispatcher, () => { isDataLoaded = false; IsChatHistoryFound = false; lstResult.Clear(); });
                bgLoadData.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> LoadResultData", ex);
            }
        }

        private void BgLoadData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                BaseClasses.cUIThread.UIThread(Application.Current.Dispatcher, () =>
                {
                    isDataLoaded = true;
                });

            }
            catch (Exception ex)
            {

                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> BgLoadData_RunWorkerCompleted", ex);
            }

        }

        private void BgLoadData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Sends "0" as the client id unless the global flag asks for the current
                // customer's chats.
                string Fromclientid = "0";

                if (GlobalObjects.IsGetCurrentCustomerChat)
                {
                    Fromclientid = GlobalObjects.usr.FromClientId;
                }
                string isTestVar = GlobalObjects.usr.IsTest == 1 ? "&istest=1" : "&istest=0";
                // The API title is a format string with {0} taking the client id and {1} the test
                // fragment; for example client "0" with IsTest 1 fills in "0" and "&istest=1".
                string cUrlParams = string.Format(Engine.Utility.cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetChatHistory), Fromclientid, isTestVar);
                string ChatHistory = GlobalObjects.oCallApi.PostRequest("", cUrlParams, cAppEnums.RequestType.GET, true);
                GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format("cGetChatHistory-> {0}", ChatHistory));
                // JObject.Parse throws on text that is not a JSON object, so a malformed response
                // ends up in the catch below and the list stays empty.
                JObject jobj = JObject.Parse(ChatHistory);
                if (jobj != null)
                {
                    // Only a responseCode equal to Success leads to a second parse of the same
                    // text into the typed ChatHistoryRoot; any other code is just logged.
                    if (Convert.ToInt32(jobj["responseCode"]) == (int)ResponseCode.Success)
                    {
                        ChatHistoryRoot oChatHistoryRoot = JsonConvert.DeserializeObject<ChatHistoryRoot>(ChatHistory);
                        FillChatHistoryDetails(oChatHistoryRoot);
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("cGetChatHistory-> " + Convert.ToString(ChatHistory) + " <-cGetChatHistory");
                    }
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("cGetChatHistory-> " + Convert.ToString(ChatHistory) + " <-cGetChatHistory");
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ChatHistoryViewModel->> BgLoadData_DoWork", ex);
            }
        }

        /// <summary>
        /// Each missing level (the root, result or items) and an empty item list all end with
        /// IsChatHistoryFound set to false and nothing added.
        /// </summary>
        private void FillChatHistoryDetails(ChatHistoryRoot oChatHistoryRoot)
        {
            cChatHistoryUtils oUtils = null;

            try
            {
                if (oChatHistoryRoot == null)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () => { IsChatHistoryFound = false; });
                    return;
                }
                if (oChatHistoryRoot.result == null)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () => { IsChatHistoryFound = false; });
                    return;
                }
                if (oChatHistoryRoot.result.items == null)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () => { IsChatHistoryFound = false; });
                    return;
                }
                if (oChatHistoryRoot.result.items.Count > 0)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () => { IsChatHistoryFound = true; });
                    oUtils = new cChatHistoryUtils();
                    foreach (ChatHistoryItem item in oChatHistoryRoot.result.items)
                    {
                        // A per-item try means one item that fails to convert is logged and
                        // skipped while the remaining items are still added.
                        try
                        {
                            // oResult is declared inside the loop, so each dispatched lambda
                            // captures and adds its own row, not the last one.
                            cChatHistoryResult oResult = new cChatHistoryResult();

                            oResult.ShortName = oUtils.FirstCharacterFromString(item.name);
                            oResult.FullName = item.name;
                            oResult.ChatDate = oUtils.GetUnixDateToDisplayDate(item.tdt);
                            // The raw ustpe and endrsn numbers are cast straight to their enums,
                            // and the same numbers go to the cChatHistoryUtils helpers for the
                            // display text and colors.
                            oResult.ChatSessionType = (cAppEnums.eUserSessionType)item.ustpe;
                            oResult.ChatType = oUtils.GetChatType(item.ustpe);
                            // Free sessions get one color and every other session type gets the
                            // other.
                            oResult.ChatTypeColor = oResult.ChatSessionType == cAppEnums.eUserSessionType.Free ? "#FF49C511" : "#FFAE74EB";

                            oResult.ChatEndReasonStatus = (cAppEnums.eChatEndReason)item.endrsn;
                            oResult.ChatStatus = oUtils.GetChatStatus(item.endrsn);
                            oResult.ChatStatusColor = oUtils.GetChatStatusColor(item.endrsn);
                            oResult.IsEnableViewDetails = oUtils.IsEnableViewDetails(item.endrsn);
                            // Currency id 1 selects the rupee sign and any other id selects the
                            // dollar sign; for example curid 1 and expern 250 give "₹ 250".
                            oResult.ChatEarning = string.Format("{0} {1}", item.curid == 1 ? "₹" : "$", item.expern);
                            oResult.ChatRating = oUtils.GetChatRating(item.rate);
                            // Keeps the raw item so the detail view can be loaded from it later
                            // through ViewChatCommand.
                            oResult.HistoryItem = item;

                            BaseClasses.cUIThread.UIThread(Application.Current.Dispatcher, () => lstResult.Add(oResult));

                        }
                        catch (Exception ex)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("cGetChatHistory-> ", ex);
                        }
                    }
                }
                else
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, () => { IsChatHistoryFound = false; });
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("cGetChatHistory-> ", ex);
            }
        }
    }
}
