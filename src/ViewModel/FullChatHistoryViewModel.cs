/*
 * Loads one chat for display: its summary from a single-chat API call and its messages from a
 * history helper. Both are read on a BackgroundWorker, and the results go to bindable properties
 * and lstResult on the WPF dispatcher. LoadHistory is the entry point: it puts the view in its
 * loading state, replaces any earlier worker through AsyncLoad, and starts the new worker with the
 * chat as its argument. BgLoadData_DoWork runs LoadChatDetails and, only when that succeeds,
 * LoadChatHistory. Every UI update first checks the worker's cancellation flag, so a superseded or
 * abandoned load leaves the screen alone. Completion sets isDataLoaded, and the commands go back
 * or pass attachment links to Process.Start.
 */
using MeldeRix;
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Windows;
using System.Windows.Input;
using static MeldeRix.Engine.cDialogNotifier;
using static MeldeRix.Engine.Base.cAppEnums;
using Newtonsoft.Json;

namespace MeldeRix.ViewModel
{
    public class FullChatHistoryViewModel : BaseClasses.BaseNotifyViewModel
    {
        #region events
        /// <summary>
        /// Raised with no arguments by BackToChatHistory, after any running load has been flagged
        /// for cancellation; subscribers carry out the navigation back.
        /// </summary>
        public delegate void delBackToChatHistory();
        public event delBackToChatHistory eBackToChatHistory;
        #endregion

        #region public commands

        /// <summary>
        /// Each read of these command properties builds a new DelegateCommand. All three share
        /// CanExecuteChatHistoryTab, so they are enabled or disabled together by the base class's
        /// CanExecute.
        /// </summary>
        public ICommand BackToChatHistoryCommand
        {
            get { return new DelegateCommand(BackToChatHistory, CanExecuteChatHistoryTab); }
        }

        public ICommand ViewAttachmentCommand
        {
            get { return new DelegateCommand(ViewAttachment, CanExecuteChatHistoryTab); }
        }

        public ICommand ViewReplyAttachmentCommand
        {
            get { return new DelegateCommand(ViewReplyAttachment, CanExecuteChatHistoryTab); }
        }

        #endregion

        cFullChatHistory _ChatHistory;
        public cFullChatHistory oChatHistory
        {
            get { return _ChatHistory; }
            set { _ChatHistory = value; }
        }
        /// <summary>
        /// Starts with an empty message list and isDataLoaded false, so bindings have a collection
        /// to observe before the first load. A failure here is only logged.
        /// </summary>
        public FullChatHistoryViewModel()
        {
            try
            {
                isDataLoaded = false;
                lstResult = new ObservableCollection<cDisplayChatHistory>();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("FullConstructor", ex);
            }
        }

        #region "Background Worker -----------"

        /// <summary>
        /// The worker for the current load. AsyncLoad replaces it on each LoadHistory, and the
        /// Disposed handler sets it back to null.
        /// </summary>
        private BackgroundWorker bgLoadData;
        private object _ChatHistoryExpander;

        private ObservableCollection<cDisplayChatHistory> _lstResult;
        public object ChatHistoryExpander
        {
            get { return _ChatHistoryExpander; }
            set
            {
                // The field is typed object, so == compares references. A boxed value such as the
                // 1 that LoadHistory sets is a new box on every call, so this check never stops it
                // and a change notification is raised on every load.
                if (_ChatHistoryExpander == value)
                {
                    return;
                }
                _ChatHistoryExpander = value;
                OnPropertyChanged("ChatHistoryExpander");
            }
        }

        /// <summary>
        /// Chat messages to display
        /// </summary>
        public ObservableCollection<cDisplayChatHistory> lstResult
        {
            get { return _lstResult; }
            set
            {
                // Replacing the collection notifies bindings. Loads only call Clear and Add on the
                // existing instance, on the dispatcher, so the binding keeps the same list.
                _lstResult = value;
                OnPropertyChanged("lstResult");
            }
        }

        private bool _isDataLoaded;
        /// <summary>
        /// Indicates if the chat data is loaded
        /// </summary>
        public bool isDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged("isDataLoaded");
            }
        }

        /// <summary>
        /// Holds the last chat passed to LoadHistory. The worker reads its own copy from e.Argument
        /// instead, so a later call does not change what a running load fetches.
        /// </summary>
        private cChatHistoryResult oHistoryResult;
        /// <summary>
        /// Load the details and messages of the given chat
        /// </summary>
        internal void LoadHistory(cChatHistoryResult oHistoryResult)
        {
            try
            {
                ChatHistoryExpander = 1;
                this.oHistoryResult = oHistoryResult;
                // Before the worker starts, the view is put in its loading state. Found is assumed
                // true, which clears a not-found state left by an earlier chat, and isDataLoaded
                // stays false until BgLoadData_RunWorkerCompleted sets it.
                cUIThread.UIThread(
            System.Windows.Application.Current.Dispatcher, () =>
            {
                IsChatHistoryFound = true;
                isDataLoaded = false;
            });
                // AsyncLoad must run before RunWorkerAsync, because it builds the worker that the
                // next line starts; the chat goes in as the worker argument.
                AsyncLoad();
                bgLoadData.RunWorkerAsync(oHistoryResult);
            }
            catch (Exception ex)
            {
                // Failures here are only logged; if the worker never starts, isDataLoaded is never
                // set back to true.
                GlobalObjects.oLogWriterNew.WriteLogVerbose("LoadHistory", ex);
            }
        }

        /// <summary>
        /// Initialize on Async Method
        /// </summary>
        public void AsyncLoad()
        {
            try
            {
                if (bgLoadData != null)
                {
                    // The old worker is cancelled, so a load still under way changes nothing shown;
                    // disposing it raises bgLoadResult_Disposed, which sets bgLoadData to null
                    // before it is replaced.
                    CancelProcessAsync();
                    ResetAsync();
                }
                // A fresh worker is made for each load, with cancellation enabled so
                // CancelProcessAsync can flag it. The Disposed subscription lets ResetAsync clear
                // the field.
                bgLoadData = new BackgroundWorker();
                bgLoadData.WorkerSupportsCancellation = true;
                bgLoadData.DoWork += BgLoadData_DoWork;
                bgLoadData.RunWorkerCompleted += BgLoadData_RunWorkerCompleted;
                bgLoadData.Disposed += bgLoadResult_Disposed;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("AsyncLoad", ex);
            }
        }

        /// <summary>
        /// Dispose Async Method
        /// </summary>
        public void ResetAsync()
        {
            try
            {
                if (bgLoadData != null)
                {
                    // Component.Dispose raises Disposed, which runs bgLoadResult_Disposed. A
                    // DoWork already running is not stopped by this; only the cancellation flag
                    // set beforehand keeps it from updating the view.
                    bgLoadData.Dispose();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ResetAsync", ex);
            }
        }
        /// <summary>
        /// Cancel Async Process if already initialized
        /// </summary>
        public void CancelProcessAsync()
        {
            try
            {
                if (bgLoadData != null)
                {
                    // This only sets CancellationPending. The load checks the flag before each UI
                    // update instead of being aborted, so network calls already in progress still
                    // finish.
                    bgLoadData.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("CancelProcessAsync", ex);
            }
        }

        /// <summary>
        /// Clear Async object when disposed
        /// </summary>
        private void bgLoadResult_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Unhooking the handlers means an older worker that finishes later no longer
                // raises BgLoadData_RunWorkerCompleted here, so it cannot mark a newer load as
                // loaded. Nulling the field makes AsyncLoad's null check see no worker.
                bgLoadData.DoWork -= BgLoadData_DoWork;
                bgLoadData.RunWorkerCompleted -= BgLoadData_RunWorkerCompleted;
                bgLoadData = null;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("bgLoadResult_Disposed", ex);
            }
        }

        /// <summary>
        /// Async Completion method
        /// </summary>
        private void BgLoadData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // isDataLoaded becomes true after every run of a worker still subscribed. That
                // includes runs where the details failed, no messages came back, or DoWork logged
                // an exception, because DoWork catches its own errors. IsChatHistoryFound tells
                // the view which outcome it got.
                cUIThread.UIThread(
            System.Windows.Application.Current.Dispatcher, () =>
            {
                isDataLoaded = true;

            });
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("BgLoadData_RunWorkerCompleted", ex);
            }
        }
        /// <summary>
        /// Async DoWork Method
        /// </summary>
        private void BgLoadData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The message list loads only after the chat details succeed; when the details
                // fail, the view is switched to its not-found state and no messages are fetched.
                // The chat comes with the worker, and a cancelled worker changes nothing shown.
                BackgroundWorker oWorker = (BackgroundWorker)sender;
                cChatHistoryResult oHistoryResult = (cChatHistoryResult)e.Argument;
                if (LoadChatDetails(oWorker, oHistoryResult))
                    LoadChatHistory(oWorker, oHistoryResult);
                else
                {
                    cUIThread.UIThread(
             System.Windows.Application.Current.Dispatcher, () =>
             {
                 if (!oWorker.CancellationPending)
                     IsChatHistoryFound = false;
             });
                }
             }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("BgLoadData_DoWork", ex);
            }

        }
        /// <summary>
        /// Fetches the chat's summary with a GET to the single-chat endpoint, formatted with the
        /// chat id. Returns true only when the status equals ResponseCode.Success and the result is
        /// non-null. The properties are set on the dispatcher unless the worker was cancelled, but
        /// true is returned either way. Any other status shows an error dialog, a null result is
        /// only logged, and exceptions such as malformed JSON from JObject.Parse are logged and
        /// give false.
        /// </summary>
        private bool LoadChatDetails(BackgroundWorker oWorker, cChatHistoryResult oHistoryResult)
        {
            bool isHistoryFound = false;
            try
            {
                string apiformat = string.Format(cEnumHelper.TitleOf(MeldeRix.Engine.Base.cAppEnums.ApiPsychidDetails.GetSingleChatHistory), oHistoryResult.HistoryItem.chatid);
                string response = GlobalObjects.oCallApi.PostRequest("", apiformat, cAppEnums.RequestType.GET,true);
                var jsonOBject = JObject.Parse(response);
                if (jsonOBject != null)
                {
                    if (Convert.ToInt32(jsonOBject["status"]) == (int)ResponseCode.Success)
                    {
                        // The same response text is parsed twice: once as a JObject to read the
                        // status, then into ChatDetailRoot for the typed fields.
                        var oChatDetailRoot = JsonConvert.DeserializeObject<ChatDetailRoot>(response);
                        cChatHistoryUtils oChatHistoryUtils = new cChatHistoryUtils();

                        if (oChatDetailRoot != null && oChatDetailRoot.result!=null)
                        {
                            cUIThread.UIThread(
                   System.Windows.Application.Current.Dispatcher, () =>
                   {
                       if (oWorker.CancellationPending)
                           return;
                       // Every field is turned into text ready for binding. tdt, strtdt and enddt
                       // go through the same date helper, and endrsn, ustpe and rate are mapped to
                       // display text by cChatHistoryUtils.
                       ShortName = oChatHistoryUtils.FirstCharacterFromString(oChatDetailRoot.result.name);
                       FullName = oChatDetailRoot.result.name;
                       ChatDate = oChatHistoryUtils.GetUnixDateToDisplayDate(oChatDetailRoot.result.tdt);
                       ChatStartTime = oChatHistoryUtils.GetUnixDateToDisplayDate(oChatDetailRoot.result.strtdt);
                       ChatEndTime = oChatHistoryUtils.GetUnixDateToDisplayDate(oChatDetailRoot.result.enddt);
                       // Paid minutes always get two decimals, so 7.5 shows as "7.50" and 3 as
                       // "3.00".
                       TotalPaidMinute = string.Format("{0:0.00}", oChatDetailRoot.result.pmin);
                       ChatEndStatus = oChatHistoryUtils.GetChatEndReason(oChatDetailRoot.result.endrsn);
                       ChatId = oChatDetailRoot.result.chatid;
                       // A currency id of 1 gets a rupee sign and any other value gets a dollar
                       // sign, with two decimals; for example curid 1 with 12.5 shows "₹12.50".
                       YourEarning = string.Format("{0}{1:0.00}", (oChatDetailRoot.result.curid == 1) ? "₹" : "$", oChatDetailRoot.result.expern);
                       ChatType = oChatHistoryUtils.GetChatType(oChatDetailRoot.result.ustpe);
                       ChatRating = oChatHistoryUtils.GetChatRating(oChatDetailRoot.result.rate);
                       // Free sessions get one ARGB colour string, and every other session type
                       // gets the other.
                       ChatTypeColor = (oChatDetailRoot.result.ustpe == (int)cAppEnums.eUserSessionType.Free) ? "#FF00B0F0" : "#FF92D050";
                   });

                            // Reached only with a success status and a non-null result, and set
                            // whether or not the cancellation check inside the dispatch returned
                            // early.
                            isHistoryFound = true;
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("==Invalid response while getting the getHistory==" + response);
                        }
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("==Invalid response while getting the getHistory==" + response);
                        cDialogNotifier.MessageDialog("Error", Convert.ToInt32(eMessageType.Error), "Unable to fetch chat details, please try again later.", "OK", 0, false, 20);
                    }
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("==Invalid Json response while getting the getHistory==" + response);
                    cDialogNotifier.MessageDialog("Error", Convert.ToInt32(eMessageType.Error), "Unable to fetch chat history details, please try again later.", "OK", 0, false, 20);
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("LoadChatDetails", ex);
            }
            return isHistoryFound;
        }

        /// <summary>
        /// Loads the messages through cChatHistoryUtils.GetChatHistory using
        /// GlobalObjects.usr.PsychicId and the chat's cid, chatid and name, then fills lstResult in
        /// timestamp order. A null or empty list switches the view to not found. The method returns
        /// nothing; its outcome is seen only through IsChatHistoryFound and lstResult.
        /// </summary>
        private void LoadChatHistory(BackgroundWorker oWorker, cChatHistoryResult oHistoryResult)
        {
            cChatHistoryUtils oChatHistoryUtils = null;
            try
            {
                oChatHistoryUtils = new cChatHistoryUtils();
                List<cFullChatHistory> oHistoryList = oChatHistoryUtils.GetChatHistory(GlobalObjects.usr.PsychicId, oHistoryResult.HistoryItem.cid, oHistoryResult.HistoryItem.chatid, oHistoryResult.HistoryItem.name);
                if (oHistoryList != null && oHistoryList.Count > 0)
                {
                    // The old messages are cleared on the dispatcher before any new item is
                    // queued, so a second chat does not append to the first.
                    cUIThread.UIThread(
                System.Windows.Application.Current.Dispatcher, () =>
                {
                    if (oWorker.CancellationPending)
                        return;
                    IsChatHistoryFound = true;
                    lstResult.Clear();
                });
                    // Sorted ascending by timestamp. OrderBy is stable, so messages with equal
                    // timestamps keep the order the helper returned.
                    oHistoryList = oHistoryList.OrderBy(X => X.timestamp).ToList();
                    foreach (cFullChatHistory item in oHistoryList)
                    {
                        // Each message has its own try, so one bad item is logged and skipped
                        // while the rest still load.
                        try
                        {
                            cDisplayChatHistory oChatHistory = new cDisplayChatHistory();
                            oChatHistory.IsExpert = item.IsExpert;
                            // A message counts as an attachment when it has a file name, and as a
                            // reply when rtid is non-empty.
                            oChatHistory.IsAttachement = !string.IsNullOrEmpty(item.fileName);
                            oChatHistory.IsReply = !string.IsNullOrEmpty(item.rtid);
                            oChatHistory.UserId = item.userId;
                            oChatHistory.UserName = item.name;
                            oChatHistory.Message = item.message;
                            oChatHistory.ReplyId = item.rtid;
                            oChatHistory.MessageType = item.type;
                            oChatHistory.MessageDate = oChatHistoryUtils.GetUnixDateToDisplayTime(item.timestamp);
                            oChatHistory.MessageId = item.id;
                            oChatHistory.FileName = item.fileName;
                            oChatHistory.FileUrl = item.fileUrl;

                            if (oChatHistory.IsReply)
                            {
                                // The replied-to message is looked up by id in the whole sorted
                                // list, so it may come before or after the reply; with duplicate
                                // ids, the earliest by timestamp wins. A reply to an attachment
                                // shows that file name and keeps its link for
                                // ViewReplyAttachmentCommand; otherwise the quoted text is shown.
                                cFullChatHistory oReplyMessage = oHistoryList.FirstOrDefault(X => X.id == item.rtid);
                                if (oReplyMessage != null)
                                {
                                    oChatHistory.IsReplyAttachement = !string.IsNullOrEmpty(oReplyMessage.fileName);
                                    if (oChatHistory.IsReplyAttachement)
                                    {
                                        oChatHistory.ReplyFileUrl = oReplyMessage.fileUrl;
                                        oChatHistory.ReplyMessage = oReplyMessage.fileName;
                                    }
                                    else
                                    {
                                        oChatHistory.ReplyMessage = oReplyMessage.message;
                                    }
                                }
                                else
                                {
                                    // When the target is not in this list, the item is shown as a
                                    // plain message, although ReplyId still holds rtid.
                                    oChatHistory.IsReply = false;
                                }
                            }

                            // Each item is queued in its own dispatcher call and checks
                            // cancellation on its own. Cancelling mid-load stops further additions
                            // but leaves the items already added.
                            cUIThread.UIThread(
                System.Windows.Application.Current.Dispatcher, () =>
                {
                    if (!oWorker.CancellationPending)
                        lstResult.Add(oChatHistory);
                });
                        }
                        catch (Exception ex)
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("LoadChatHistory", ex);
                        }
                    }
                }
                else
                {
                    // With no messages the view switches to not found, unless the worker was
                    // cancelled, so an abandoned load cannot overwrite a newer chat's state.
                    cUIThread.UIThread(
                     System.Windows.Application.Current.Dispatcher, () =>
                     {
                         if (!oWorker.CancellationPending)
                             IsChatHistoryFound = false;
                     });
                }
                return;

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("LoadChatHistory", ex);

            }
            finally
            {
                oChatHistoryUtils = null;
            }
        }
        #endregion
        #region private declarations
        private bool _IsChatHistoryFound;
        private string _ShortName;
        private string _FullName;
        private string _ChatDate;
        private string _ChatStartTime;
        private string _ChatEndTime;

        private string _TotalPaidMinute;
        private string _ChatEndStatus;
        private string _ChatId;
        private string _YourEarning;
        private string _ChatType;

        private string _ChatRating;
        private string _ChatTypeColor;

        #endregion

        #region public declarations

        /// <summary>
        /// Set true when a load starts and again when messages arrive; set false when the details
        /// fail or the message list is null or empty.
        /// </summary>
        public bool IsChatHistoryFound
        {
            get { return _IsChatHistoryFound; }
            set
            {
                _IsChatHistoryFound = value;
                OnPropertyChanged("IsChatHistoryFound");
            }
        }

        public string ShortName
        {
            get { return _ShortName; }
            set
            {
                _ShortName = value;
                OnPropertyChanged("ShortName");
            }
        }

        public string FullName
        {
            get { return _FullName; }
            set
            {
                _FullName = value;
                OnPropertyChanged("FullName");
            }
        }

        public string ChatDate
        {
            get { return _ChatDate; }
            set
            {
                _ChatDate = value;
                OnPropertyChanged("ChatDate");
            }
        }
        public string ChatStartTime
        {
            get { return _ChatStartTime; }
            set
            {
                _ChatStartTime = value;
                OnPropertyChanged("ChatStartTime");
            }
        }
        public string ChatEndTime
        {
            get { return _ChatEndTime; }
            set
            {
                _ChatEndTime = value;
                OnPropertyChanged("ChatEndTime");
            }
        }
        public string TotalPaidMinute
        {
            get { return _TotalPaidMinute; }
            set
            {
                _TotalPaidMinute = value;
                OnPropertyChanged("TotalPaidMinute");
            }
        }
        public string ChatEndStatus
        {
            get { return _ChatEndStatus; }
            set
            {
                _ChatEndStatus = value;
                OnPropertyChanged("ChatEndStatus");
            }
        }
        public string ChatId
        {
            get { return _ChatId; }
            set
            {
                _ChatId = value;
                OnPropertyChanged("ChatId");
            }
        }
        public string YourEarning
        {
            get { return _YourEarning; }
            set
            {
                _YourEarning = value;
                OnPropertyChanged("YourEarning");
            }
        }
        public string ChatType
        {
            get { return _ChatType; }
            set
            {
                _ChatType = value;
                OnPropertyChanged("ChatType");
            }
        }
        public string ChatRating
        {
            get { return _ChatRating; }
            set
            {
                _ChatRating = value;
                OnPropertyChanged("ChatRating");
            }
        }
        public string ChatTypeColor
        {
            get { return _ChatTypeColor; }
            set
            {
                _ChatTypeColor = value;
                OnPropertyChanged("ChatTypeColor");
            }
        }
        #endregion

        #region private functions

        #region Command Methods
        private void BackToChatHistory(object obj)
        {
            try
            {
                if (bgLoadData.IsBusy)
                {
                    // Cancelling sets the worker's cancellation flag. A load already under way still
                    // runs to the end, but changes nothing shown after that.
                    CancelProcessAsync();
                }
                // Subscribers are notified after the flag is set, so anything the abandoned load
                // would still show is already suppressed.
                if (eBackToChatHistory != null)
                {
                    eBackToChatHistory();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("BackToChatHistory", ex);
            }
        }

        private void ViewAttachment(object obj)
        {
            try
            {
                // The command parameter must be a cDisplayChatHistory. Any other non-null type
                // fails the cast and is only logged, and null does nothing.
                cDisplayChatHistory ChatHistory = (cDisplayChatHistory)obj;
                Uri fileUri;
                // Only absolute http or https addresses are opened. The string is trimmed first,
                // so surrounding spaces still pass, while other schemes and relative paths are
                // ignored without any message.
                if (ChatHistory != null && !string.IsNullOrEmpty(ChatHistory.FileUrl) && TryGetWebUri(ChatHistory.FileUrl, out fileUri))
                {
                    System.Diagnostics.Process.Start(fileUri.AbsoluteUri);
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ViewAttachment", ex);
            }
        }
        private void ViewReplyAttachment(object obj)
        {
            try
            {
                cDisplayChatHistory ChatHistory = (cDisplayChatHistory)obj;
                Uri replyFileUri;
                // Works like ViewAttachment, but opens the link copied from the replied-to message
                // when the reply was built.
                if (ChatHistory != null && !string.IsNullOrEmpty(ChatHistory.ReplyFileUrl) && TryGetWebUri(ChatHistory.ReplyFileUrl, out replyFileUri))
                {
                    System.Diagnostics.Process.Start(replyFileUri.AbsoluteUri);
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ViewReplyAttachment", ex);
            }
        }

        /// <summary>
        /// Parses an attachment address as an absolute http or https URI
        /// </summary>
        private static bool TryGetWebUri(string url, out Uri uri)
        {
            // Callers check for an empty string first, so Trim never sees null. A trimmed https
            // address passes, while file or ftp schemes and relative paths fail either TryCreate
            // or the scheme check.
            return Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        #endregion

        #region CanExecute
        /// <summary>
        /// Command Can Execute -  Disable Button Click for Chathistory
        /// </summary>
        private bool CanExecuteChatHistoryTab(object Window)
        {
            // Returns the base class's CanExecute for all three commands; the parameter is not
            // used.
            return CanExecute;
        }
        #endregion

        #endregion
    }
}
