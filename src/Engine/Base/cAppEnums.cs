/*
 * Nested enums and constant classes give the rest of the program one place to get fixed values:
 * numbered codes for statuses, end reasons and popups, plus routes, HTTP verbs, file names and
 * display texts held in Title and Icon attributes on enum members. A Title route with {0}, {1} or
 * {2} is a composite format string and needs string.Format with that many arguments. For example,
 * "chats/{0}/free" with 42 gives "chats/42/free". Attribute text can only be read back by
 * reflection over the enum field. Members without an explicit number count up from the previous
 * one.
 */
using System;
using System.Linq;
using System.Windows;

namespace MeldeRix.Engine.Base
{
    /// <summary>
    /// Only nested types and constants, no instance state; the Title attributes on its members are
    /// the only link to the attribute classes below.
    /// </summary>
    public class cAppEnums
    {
        /// <summary>
        /// Each Title is a relative route. UpdateExpertStatusInDb needs one format argument,
        /// UploadExpertStatusWithVersion needs two, and the other routes here have none.
        /// </summary>
        public enum ApiAccountsFunc
        {
            [Title("accounts/me/tokens?role=3")]
            LoginAPI,
            [Title("accounts/me/onlinestatus?onlineStatus={0}")]
            UpdateExpertStatusInDb,
            [Title("accounts/me/tokens")]
            LogoutFrom_FB_DB,
            [Title("accounts/me/tokens/firebase")]
            GetFireBaseToken,
            [Title("Attendance/PunchAttendance")]
            UploadAttendanceAPI,
            [Title("accounts/me/setonlinestatus?onlineStatus={0}&AppVer={1}&Brand=Windows&Model=Windows&platform=4")]
            UploadExpertStatusWithVersion,
            [Title("accounts/me/appupdate")]
            ExpertAppUpdate,
            [Title("psychic/markstatus/3/true")]
            ExpertForceFullyOffline,
            [Title("accounts/UpdateStatusBL/3/true")]
            ForceFullyCleanExpertStatus,
        }

        /// <summary>
        /// All chat routes except EntertainCustomersAPI put the chat id in the path at {0};
        /// EntertainCustomersAPI passes its single argument as a query value instead.
        /// </summary>
        public enum ApiChatFunc
        {
            // Chats
            [Title("chats/{0}/free")]
            free,
            [Title("chats/{0}/charge")]
            charge,
            [Title("chats/{0}/response")]
            response,
            [Title("chats/{0}/summary")]
            summary,
            [Title("psychic/me/chatStatus?entertainCustomers={0}")]
            EntertainCustomersAPI,
            [Title("chats/{0}/issue")]
            ChatTechnicalIssueAPI,
        }

        public enum ApiMessageFunc
        {
            // Message 
            [Title("messages?operationType={0}&refrenceId={1}")]
            MessageSendWithType,
            [Title("messages")]
            SendMessage,

            [Title("Call/reachoutv1?Id={0}")]
            CallReachout,
            /// <summary>
            /// Gives the same route as MessageSendWithType with operationType fixed at 1, so its
            /// only argument, the reference id, moves to {0}.
            /// </summary>
            [Title("messages?operationType=1&refrenceId={0}")]
            ChatReachout,
            [Title("Call/forceend?Id={0}")]
            CallEndForcefully,
        }

        /// <summary>
        /// Arguments bind by index, not by where the placeholder sits in the text.
        /// GetMissedChatDetails takes the path value at {0} and the from/to dates at {1}/{2}.
        /// GetFullChatHistory takes three arguments.
        /// </summary>
        public enum ApiPsychidDetails
        {
            [Title("psychic/GetPsychicDetailsById?psychicId={0}&customerId=0&fetchAll=true")]
            GetPsychidDetails,
            [Title("allcategories")]
            GetAllCategories,
            [Title("SessionDetails/getbyid/{0}")]
            GetCallerDetails,
            [Title("call/getmissedcall?from={0}&to={1}&page=1&pageSize=5000&IsTest=true")]
            GetMissedCallDetails,
            [Title("missedchatexp/{0}?page=1&pageSize=5000&from={1}&to={2}&IsTest=true")]
            GetMissedChatDetails,
            /// <summary>
            /// {1} (ShowTestPsychic) appears before {0} (CustomerId) in the text, but the call
            /// still passes the customer id first.
            /// </summary>
            [Title("psychic/getcustomershistory?page=1&pageSize=100&ShowTestPsychic={1}&optype=1&sessionType=0&endReason=0&CustomerId={0}")]
            GetChatHistory,
            [Title("psychic/getcustomersummary/?optype=1&CallId=0&ChatId={0}")]
            GetSingleChatHistory,
            [Title("psychic/getchathist/?psychicId={0}&chatid={1}&custId={2}")]
            GetFullChatHistory,
            [Title("SessionDetails/getbyprefid/{0}")]
            GetAIAssistantData

        }

        public enum NotificationResponseType
        {
            None,
            View,
            CloseButton,
            Read,
            MissesInviteAlertYes,
            MissesInviteAlertNo
        }

        /// <summary>
        /// Counting starts at 1, so default(OnlineStatus), which is 0, has no name.
        /// </summary>
        public enum OnlineStatus
        {
            Available = 1,
            Busy = 2,
            Unavailable = 3
        }

        public enum Platform
        {
            All,
            Android,
            Ios,
            Website,
            Windows,
            Mobile
        }

        /// <summary>
        /// The Title holds the verb text as written; note that the Delete title is not upper case
        /// like the others.
        /// </summary>
        public enum RequestType
        {
            [Title("POST")]
            POST,
            [Title("GET")]
            GET,
            [Title("PUT")]
            PUT,
            [Title("Delete")]
            Delete
        }

        public enum SoundFileName
        {
            MessageAlert,
            ChatNotify,
            online,
            LoginSound,
            EmailNotify,
            offline,
            missedInvite,
            ChatEnd,
            EmailHire,
            CallNotify
        }

        /// <summary>
        /// Each name needs exactly three format arguments. For example, "a", "b" and "c" with chat
        /// give "a_b_c_chat.json". With fewer arguments string.Format throws a FormatException.
        /// </summary>
        public enum UploadingFileName
        {
            [Title("{0}_{1}_{2}_attendance.json")]
            attendance,
            [Title("{0}_{1}_{2}_chat.json")]
            chat,
            [Title("{0}_{1}_{2}_notification.json")]
            notification,
            [Title("{0}_{1}_{2}_calllog.json")]
            CallLog
        }

        public enum eActivityStatus
        {
            Inactive,
            Active,
            PasswordChange,
            ProfileApproved,
            SendLogs,
            IsOtherDeviceLogedIn,
            IsNetworkIssue
        }
        public enum eAlertMenuType
        {
            None,
            Message,
            Email,
            QHire,
            EHire,
            MissedInviteAlert
        }

        /// <summary>
        /// Success and NotFound equal their HTTP status numbers, so casting those codes gives a
        /// named member. CustomerException (4) and PsychicException (5) have the same numbers as
        /// the matching eChatEndReason members.
        /// </summary>
        public enum eApiStatus
        {
            Success = 200,
            NotFound = 404,
            BadRequest = 500,
            CustomerException = 4,
            PsychicException = 5
        }
        public enum eAttendance
        {
            PhysicIn = 1,
            PhysicOut = 2
        }
        /// <summary>
        /// Same members and numbers (0 to 3) as eTimerType, so a cast between the two keeps the
        /// meaning.
        /// </summary>
        public enum eBGWorkerType
        {
            None,
            CheckActivation,
            CheckForUpdate,
            ShowNotification,
        }
        /// <summary>
        /// Several members share Icon "q", and two share the Title "Un Protected", so attribute
        /// text cannot be mapped back to a single member.
        /// </summary>
        public enum eBrowserStatus
        {
            [Icon("r")]
            [Title("Not Installed")]
            NotInstalled,
            [Icon("q")]
            [Title("Installed")]
            Installed,
            [Icon("x")]
            [Title("Un Protected")]
            WithoutExtension,
            [Icon("q")]
            [Title("Protected")]
            WithExtensionIsenable,
            [Icon("q")]
            [Title("Un Protected")]
            WithExtensionDisable,
            [Icon("q")]
            [Title("Not Compatiable")]
            BrowserNotCompatible,

        }
        public enum eCallNotificationResult
        {
            None,
            CallOn,
            CallEnd,
        }
        /// <summary>
        /// Starts at 1, so values 1 to 8 line up with eChatEndReason. For example, AutoClose is 7
        /// in both, and IdleTimeReached is 8 in both.
        /// </summary>
        public enum eChatEndNotifier
        {
            CustomerHungUp = 1,
            PsychicHungUp,
            InsufficientFund,
            CustomerException,
            PsychicException,
            InsufficientCustomerFund,
            AutoClose,
            IdleTimeReached
        }
        /// <summary>
        /// UnknownReason takes 0, so the count runs to CustomerNotResponded = 18. Inserting a
        /// member anywhere shifts every later number.
        /// </summary>
        public enum eChatEndReason
        {
            UnknownReason,
            CustomerHungUp,
            PsychicHungUp,
            InsufficientFund,
            CustomerException,
            PsychicException,

            /// <summary>
            /// This member is 6, the same number as InsufficientCustomerFund in eChatEndNotifier,
            /// even though the spelling differs.
            /// </summary>
            insufficientCustomerFund,
            autoClose,
            IdleTimeReached,
            Do_Not_Charge_Customer_Wallet,
            Refused_By_Customer,
            PsychicNotResponded,
            CancelledByCustomer,
            DeclineByExpert,
            BeginTimeNotFound,
            ForceClosedByExpert,
            ManualChatEnd,
            ExpertExtraIncome,
            CustomerNotResponded,
        }
        public enum eChatEndResult
        {
            None,
            Yes,
            No
        }
        public enum eChatInviteStatus
        {
            None,
            Accept,
            Decline,
            TimeOver
        }
        public enum eChatTyping
        {
            Idle,
            Typing,
            Draft
        }

        public enum eCleaningAnimationStap
        {
            None,
            First,
            Second,
            Third,
            Repeat,
        }
        public enum eDownloadStatus
        {
            NotStarted,
            Success,
            Failed,
            PartialDownload,
            DownloadAborted
        }

        /// <summary>
        /// Same numbers as ChatTypes (1, 2, 3), so values convert between the two by cast.
        /// </summary>
        public enum eEntertainPremiumCustomers
        {
            FreeCustomer = 1,
            PremiumCustomer,
            FreeAndPremium_Both
        }

        /// <summary>
        /// None is 1, not 0, so an unset field of this type (0) matches no member.
        /// </summary>
        public enum eExtensionStatus
        {
            None = 1,
            NotInstalled,
            InstalledEnable,
            InstalledDisable
        }
        public enum eGetKundaliLanguage
        {
            Hindi = 1,
            English
        }

        public enum eIcon_image
        {
            None,
            Offline,
            Online,
            Busy
        }

        public enum eInviteNotifierResult
        {
            None,
            Accept,
            Decline,
            TimeOver,
            IsCanceledByUser,
            HasError,
            ChatInitiated
        }

        /// <summary>
        /// Declared out of order. Offline is 0, so default(eLastStatus) is Offline, not None.
        /// </summary>
        public enum eLastStatus
        {
            None = 2,
            Online = 1,
            Offline = 0
        }
        /// <summary>
        /// Numbered from Login = 1 through AppAutoRestartMarkOffline = 25; for example, ManualExit
        /// is 13. Add new reasons at the end so that stored or sent numbers keep their meaning.
        /// </summary>
        public enum eLoginLogoutReason
        {
            Login = 1,
            Logout,
            SystemLock,
            SystemUnlock,
            NoInternet,
            AvailableInternet,
            PCcrash,
            PCReLogin,
            OnlineMarkAuto,
            OffLineMarkAuto,
            ApplicationUpdateOffLine,
            ApplicationUpdateOnLine,
            ManualExit,
            ShellTrayChangeStatusOffline,
            ShellTrayChangeStatusOnline,
            ShellTrayLogout,
            AutoMarkDateOffLine,
            AutoMarkDateOnline,
            AutoMarkOffline,
            SystemShutDownLogout,
            SystemSleep,
            ResumeSleep,
            ExpertCallEndStatusOnline,
            ExpertOnCallStatusBusy,
            AppAutoRestartMarkOffline
        }

        public enum eMainScreen
        {
            None,
            Settings,
            Status,
            Sound,
            About,
        }
        public enum eMainSubScreen
        {
            None,
            ScanStart,
            ScanResult,
        }
        public enum eMessageType
        {
            None,
            Error,
            Success,
        }

        public enum eMissedInvite
        {
            None,
            Yes,
            No
        }
        public enum ePopupNames
        {
            [Title("New Email")]
            uec,
            [Title("New Hire Email")]
            uehc,
            [Title("New Message")]
            umc
        }
        /// <summary>
        /// Every value is explicit (0 to 19), so reordering the lines does not change any number.
        /// </summary>
        public enum ePopupType
        {
            AboutUs = 0,
            frmChatInvite = 1,
            ChatEndSummary = 2,
            frmMessageDialog = 3,
            frmChatPopup = 4,
            frmCallPopup = 5,
            frmReconnecting = 6,
            frmSettings = 7,
            FrmLoginWindow = 8,
            frmChat = 9,
            frmLoader = 10,
            ChatInvitePop = 11,
            frmMissedInviteAlert = 12,
            frmMessageEmailPopup = 13,
            frmTechnicalIssue = 14,
            frmSendMessage = 15,
            frmEndChatYesNoPopUp = 16,
            frmChangeLog = 17,
            frmMissedCallChat = 18,
            frmChatHistory = 19
        }
        public enum eSettingTabIndex
        {
            GeneralSetting,
            ScanSetting,
            ExlusionSetting,
            ScheduleSetting,
            ConnectionSetting,
            Logs
        }
        public enum eShellTrayMenuType
        {
            None,
            ShowApp,
            Logout,
            Alerts,
            Status,
            About,
            Options,
            Exit,
            Login,
            Help,
            Update,
            Profile,
            SendLogs,
            MissedCallChat,
            ChatHistory
        }

        public enum eSocialSecurityType
        {
            Non,
            SocialSecurity
        }
        /// <summary>
        /// Numbers differ from eLastStatus: Online is 1 in both, but Offline is 2 here and 0 there,
        /// so a cast between the two turns Offline into None.
        /// </summary>
        public enum eStatus
        {
            None = 0,
            Online,
            Offline,
        }
        public enum eTelephoneType
        {
            None = 0,
            Mobile,
            Landline,
            Fax
        }
        public enum eTimerType
        {
            None,
            CheckActivation,
            CheckForUpdate,
            ShowNotification
        }
        /// <summary>
        /// Counting resumes after the explicit 3, so DealPurchase ends at 13. Adding an entry in
        /// the middle renumbers all later entries.
        /// </summary>
        public enum eTransactionType
        {
            WalletRecharge = 1,
            ChatPayment,
            EmailPayment=3,
            EmailPaymentRefund,
            ChatPaymentRefund,
            OfferPayment,
            QuestionPayment,
            CallPayment,
            CallPaymentRefund,
            KundaliMatch,
            LiveStreamSessionPayment,
            LiveStreamSessionRefund,
            DealPurchase
        }
        public enum eUpdateType
        {
            None,
            AutoUpdate,
            UserUpdate
        }
        public enum eUserNameCheck
        {
            None,
            Valid,
            InValid
        }
        /// <summary>
        /// All takes 0 here, so Free, Paid and Both (1 to 3) keep the same numbers as ChatTypes.
        /// </summary>
        public enum eUserSessionType
        {
            All,
            Free,
            Paid,
            Both
        }

        /// <summary>
        /// RunFromShellLink is a prefix of RunFromShellLinkThird, so a StartsWith or Contains test
        /// on the shorter one also matches the longer one.
        /// </summary>
        public const string RunFromShellLink = "-RunFromShellLink";
        public const string RunFromShellLinkThird = "-RunFromShellLinkThird";
        public const string StopApplicationFromBackgroundProcess = "-StopApplication";
        /// <summary>
        /// Equal to the name of ePopupType.frmLoader, so ToString() on that member gives this text.
        /// </summary>
        public const string LoaderName = "frmLoader";

        /// <summary>
        /// Error = 1 and Success = 2 are the same numbers as in eMessageType, MessageDialogType and
        /// NotificationType.
        /// </summary>
        public static class DialogIcon
        {
            public const int Error = 1;
            public const int Success = 2;
        }

        public static class FormMessageType
        {
            public const int Internal = 0;
        }

        public static class ApiHire
        {
            public const string hireCount = "psychic/hirecount";
        }

        public enum ChatTypes
        {
            Free = 1,
            Premium = 2,
            FreeAndPaid = 3
        }

        /// <summary>
        /// Same names and numbers as eGetKundaliLanguage, so either type converts to the other by
        /// cast.
        /// </summary>
        public enum KundaliLanguage
        {
            Hindi = 1,
            English = 2
        }

        /// <summary>
        /// GenderType and GendarId have identical members and numbers (1 to 3); 0 has no name in
        /// either.
        /// </summary>
        public enum GenderType
        {
            Male = 1,
            Female,
            Other
        }

        public enum GendarId
        {
            Male = 1,
            Female,
            Other
        }

        public enum MaritalStatusType
        {
            Single = 0,
            Married = 1
        }

        public enum Login
        {
            Offline = 0,
            Online = 1
        }

        public enum MessageDialogType
        {
            None,
            Error,
            Success,
            YesNo
        }

        public enum NotificationType
        {
            None,
            Error,
            Success
        }

        public enum eWindowNameNotification
        {
            frmInvite
        }

        public enum eWindowNames
        {
            Login
        }

        public enum MessageDisplay
        {
            [Title("You have been logged out successfully.")]
            Logoutsuccess
        }

        /// <summary>
        /// Chat is 1, which matches the operationType value written into the ChatReachout route.
        /// </summary>
        public enum operationtype
        {
            None,
            Chat,
            Email,
            Call
        }
    }
    /// <summary>
    /// Internal, because no access modifier is given. Without AttributeUsage it may go on any
    /// target, at most once per target. The text passed to the constructor is kept read-only and
    /// returned by Value.
    /// </summary>
    class TitleAttribute : Attribute
    {
        private readonly string _value;
        public TitleAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
    /// <summary>
    /// No member in this file carries this attribute; it holds a single read-only string, the same
    /// as TitleAttribute.
    /// </summary>
    class GeneralAttribute : Attribute
    {
        private readonly string _value;
        public GeneralAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
    /// <summary>
    /// Different from System.ComponentModel.DescriptionAttribute, so in a file that imports both
    /// namespaces the short name is ambiguous and must be qualified.
    /// </summary>
    class DescriptionAttribute : Attribute
    {
        private readonly string _value;
        private string _description;

        public DescriptionAttribute(string value)
        {
            _value = value;
        }
        public string Value
        {
            get { return _value; }
        }
        /// <summary>
        /// The only settable member among these attributes, so it can be given as a named argument,
        /// for example [Description("x", Description = "y")]. It stays null if not set.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
    /// <summary>
    /// No member in this file carries this attribute either; its constructor text is returned
    /// unchanged by Value.
    /// </summary>
    class URLAttribute : Attribute
    {
        private readonly string _value;
        public URLAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
    /// <summary>
    /// Used only on eBrowserStatus members, alongside Title. Because they are different attribute
    /// types, one member can carry both.
    /// </summary>
    class IconAttribute : Attribute
    {
        private readonly string _value;
        public IconAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
