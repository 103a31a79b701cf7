/*
 * Defines the shapes used to show a user's chat history. ChatHistoryRoot, ChatHistoryResult and
 * ChatHistoryItem mirror a paged JSON response: an envelope, then a page block, then a list of
 * items. cChatHistoryResult is a bindable row for the view, and it keeps a reference to the
 * ChatHistoryItem it is built from.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using MeldeRix.Properties;
using MeldeRix.View;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Windows.Forms.Timer;
using static MeldeRix.Engine.Base.cAppEnums;

namespace MeldeRix.ViewModel
{
    /// <summary>
    /// Every setter stores the value and raises OnPropertyChanged without comparing it to the old
    /// value. Assigning an equal value still sends a notification. Display fields are plain
    /// strings, so any formatting must be done before they are assigned.
    /// </summary>
    public class cChatHistoryResult : BaseNotifyViewModel
    {
        private string _ShortName;
        private string _FullName;
        private string _ChatDate;
        private string _ChatType;
        private string _ChatStatus;
        private string _ChatEarning;
        private string _ChatRating;
        private bool _IsEnableViewDetails;
        private eUserSessionType _ChatSessionType;
        private eChatEndReason _ChatEndReasonStatus;
        private string _ChatTypeColor;
        private string _ChatStatusColor;

        /// <summary>
        /// This is a public field, not a property, and it raises no change notification. WPF
        /// bindings cannot target it, so it is only reachable from code.
        /// </summary>
        public ChatHistoryItem HistoryItem;

        public string ChatTypeColor { get => _ChatTypeColor; set { _ChatTypeColor = value; OnPropertyChanged(); } }

        public string ChatStatusColor { get => _ChatStatusColor; set { _ChatStatusColor = value; OnPropertyChanged(); } }

        public eUserSessionType ChatSessionType { get => _ChatSessionType; set { _ChatSessionType = value; OnPropertyChanged(); } }
        public eChatEndReason ChatEndReasonStatus { get => _ChatEndReasonStatus; set { _ChatEndReasonStatus = value; OnPropertyChanged(); } }

        public string ShortName { get => _ShortName; set { _ShortName = value; OnPropertyChanged(); } }
        public string FullName { get => _FullName; set { _FullName = value; OnPropertyChanged(); } }
        public string ChatDate { get => _ChatDate; set { _ChatDate = value; OnPropertyChanged(); } }
        public string ChatType { get => _ChatType; set { _ChatType = value; OnPropertyChanged(); } }
        public string ChatStatus { get => _ChatStatus; set { _ChatStatus = value; OnPropertyChanged(); } }
        public string ChatEarning { get => _ChatEarning; set { _ChatEarning = value; OnPropertyChanged(); } }
        public string ChatRating { get => _ChatRating; set { _ChatRating = value; OnPropertyChanged(); } }

        public bool IsEnableViewDetails { get => _IsEnableViewDetails; set { _IsEnableViewDetails = value; OnPropertyChanged(); } }
    }

    /// <summary>
    /// The Title argument only labels generated JSON schema. Property names still come from the
    /// lowercase member names.
    /// </summary>
    [JsonObject(Title = "Root")]
    public class ChatHistoryRoot
    {
        public int statusCode { get; set; }

        public bool success { get; set; }

        public ChatHistoryResult result { get; set; }

        public long currentTime { get; set; }

        public ChatHistoryRoot() { }
    }

    [JsonObject(Title = "Result")]
    public class ChatHistoryResult
    {
        public int page { get; set; }
        public int pageSize { get; set; }
        public int totalPages { get; set; }
        /// <summary>
        /// The constructor does not initialise this list. It stays null when the JSON has no items
        /// key, so callers must check it before enumerating.
        /// </summary>
        public List<ChatHistoryItem> items { get; set; }
        public int totalRecords { get; set; }

        public ChatHistoryResult() { }
    }

    [JsonObject(Title = "Item")]
    public class ChatHistoryItem
    {
        public int cid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Because the target type is object, Newtonsoft stores whatever JSON value arrives here.
        /// That can be a string, a number, null or a JToken.
        /// </summary>
        public object pic { get; set; }
        public int ttpe { get; set; }
        public long tdt { get; set; }
        public int ustpe { get; set; }
        public int curid { get; set; }
        public double chrg { get; set; }
        public string chatid { get; set; }
        public int callid { get; set; }
        public int rate { get; set; }

        public int endrsn { get; set; }
        public double expern { get; set; }

        public int prefId { get; set; }
        public int reachout { get; set; }

        /// <summary>
        /// The public parameterless constructor lets Newtonsoft create the instance first and then
        /// fill each property by name.
        /// </summary>
        public ChatHistoryItem() { }
    }
}
