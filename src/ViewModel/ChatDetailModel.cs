/*
 * Defines the data shapes for chat-detail and customer-detail responses and for chat history
 * entries. ChatDetailRoot and CustomerDetailRoot are envelopes carrying a status code, a success
 * flag, a server time and a typed result, so one Newtonsoft.Json deserialization call fills the
 * envelope and its nested result object together. JSON keys are matched to the property names, and
 * a key missing from the payload leaves the default: 0, false or null. cFullChatHistory is a plain
 * holder for one history entry, while cDisplayChatHistory holds a display entry whose every setter
 * raises a property-change notification through its base class. None of the types validate values
 * or share state; each is filled by whatever code creates it.
 */
using Newtonsoft.Json;
namespace MeldeRix.ViewModel {
    /// <summary>
    /// The Title only labels the contract; property names, not this title, decide which JSON keys
    /// are read. That is why this class and CustomerDetailResult can both carry the title "Result"
    /// without clashing.
    /// </summary>
    [JsonObject(Title = "Result")]
    public class ChatDetailResult {
        private string _name;
        /// <summary>
        /// The fields typed object accept any JSON token. With Newtonsoft a JSON string arrives as
        /// string, a number as long or double, a nested object as JObject and null as null, so
        /// readers must check the runtime type before casting.
        /// </summary>
        private object _pic;
        /// <summary>
        /// tdt, strtdt and enddt are long, so they hold values past the int limit of 2,147,483,647,
        /// unlike the int fields beside them.
        /// </summary>
        private long _tdt;
        private int _ustpe;
        private int _curid;
        private double _chrg;
        private string _chatid;
        private int _callid;
        private int _rate;
        private object _rev;
        private long _strtdt;
        private long _enddt;
        private int _pmin;
        private int _psec;
        private double _expern;
        private double _exptotern;
        private double _expernusd;
        private double _exptoternusd;
        private int _expfremin;
        private double _expfreminern;
        private double _expfreminusd;
        private int _endrsn;
        private double _perminusd;
        private double _perminchrg;
        private double _freminchrgusd;
        private double _freminchrg;
        private int _prefid;
        private object _recurl;
        /// <summary>
        /// Each property here only stores and returns its backing field, with no checks or
        /// notifications. The properties, not the private fields, are what Newtonsoft reads and
        /// writes, so renaming a property changes which JSON key it binds to.
        /// </summary>
        public string name {
            get {
                return _name;
            }

            set {
                _name = value;
            }
        }
        /// <summary>
        /// pic is object, so its shape depends on the payload: a URL string, a nested object or
        /// null can all arrive here.
        /// </summary>
        public object pic {
            get {
                return _pic;
            }

            set {
                _pic = value;
            }
        }
        public long tdt {
            get {
                return _tdt;
            }

            set {
                _tdt = value;
            }
        }
        public int ustpe {
            get {
                return _ustpe;
            }

            set {
                _ustpe = value;
            }
        }
        public int curid {
            get {
                return _curid;
            }

            set {
                _curid = value;
            }
        }
        public double chrg {
            get {
                return _chrg;
            }

            set {
                _chrg = value;
            }
        }
        /// <summary>
        /// chatid is a string and stays null when the key is absent, while callid is an int and
        /// falls back to 0, so the two need different "missing" checks.
        /// </summary>
        public string chatid {
            get {
                return _chatid;
            }

            set {
                _chatid = value;
            }
        }
        public int callid {
            get {
                return _callid;
            }

            set {
                _callid = value;
            }
        }
        public int rate {
            get {
                return _rate;
            }

            set {
                _rate = value;
            }
        }
        /// <summary>
        /// rev takes whatever token the payload sends, including null. A consumer that assumes a
        /// string will fail at the cast, not here.
        /// </summary>
        public object rev {
            get {
                return _rev;
            }

            set {
                _rev = value;
            }
        }
        public long strtdt {
            get {
                return _strtdt;
            }

            set {
                _strtdt = value;
            }
        }
        public long enddt {
            get {
                return _enddt;
            }

            set {
                _enddt = value;
            }
        }
        /// <summary>
        /// pmin and psec are separate ints with no link between them in this class. Any combining
        /// or range check belongs to the code that reads them.
        /// </summary>
        public int pmin {
            get {
                return _pmin;
            }

            set {
                _pmin = value;
            }
        }
        public int psec {
            get {
                return _psec;
            }

            set {
                _psec = value;
            }
        }
        /// <summary>
        /// The double fields accept JSON numbers with or without a fraction. For example, 12 and
        /// 12.5 both deserialize, giving 12.0 and 12.5.
        /// </summary>
        public double expern {
            get {
                return _expern;
            }

            set {
                _expern = value;
            }
        }
        public double exptotern {
            get {
                return _exptotern;
            }

            set {
                _exptotern = value;
            }
        }
        public double expernusd {
            get {
                return _expernusd;
            }

            set {
                _expernusd = value;
            }
        }
        public double exptoternusd {
            get {
                return _exptoternusd;
            }

            set {
                _exptoternusd = value;
            }
        }
        public int expfremin {
            get {
                return _expfremin;
            }

            set {
                _expfremin = value;
            }
        }
        public double expfreminern {
            get {
                return _expfreminern;
            }

            set {
                _expfreminern = value;
            }
        }
        public double expfreminusd {
            get {
                return _expfreminusd;
            }

            set {
                _expfreminusd = value;
            }
        }
        /// <summary>
        /// endrsn is a plain int with no enum behind it here, so any value in the payload is
        /// accepted unchanged.
        /// </summary>
        public int endrsn {
            get {
                return _endrsn;
            }

            set {
                _endrsn = value;
            }
        }
        public double perminusd {
            get {
                return _perminusd;
            }

            set {
                _perminusd = value;
            }
        }
        public double perminchrg {
            get {
                return _perminchrg;
            }

            set {
                _perminchrg = value;
            }
        }
        public double freminchrgusd {
            get {
                return _freminchrgusd;
            }

            set {
                _freminchrgusd = value;
            }
        }
        public double freminchrg {
            get {
                return _freminchrg;
            }

            set {
                _freminchrg = value;
            }
        }
        /// <summary>
        /// prefid differs in casing from CustomerDetailResult.prefId. Newtonsoft matches keys
        /// case-insensitively when reading, so both take "prefid" or "prefId", but each writes its
        /// own casing when serialized.
        /// </summary>
        public int prefid {
            get {
                return _prefid;
            }

            set {
                _prefid = value;
            }
        }
        /// <summary>
        /// recurl is object like pic and rev, so a missing key, an explicit null and an empty
        /// string are three different states to a reader.
        /// </summary>
        public object recurl {
            get {
                return _recurl;
            }

            set {
                _recurl = value;
            }
        }
    }

    /// <summary>
    /// This envelope wraps a ChatDetailResult. CustomerDetailRoot has the same four members and
    /// differs only in its result type.
    /// </summary>
    [JsonObject(Title = "Root")]
    public class ChatDetailRoot {
        private int _statusCode;
        private bool _success;
        private ChatDetailResult _result;
        private long _currentTime;
        /// <summary>
        /// statusCode and success are filled independently from the payload. Nothing here keeps
        /// them consistent, so callers may need to check both.
        /// </summary>
        public int statusCode {
            get {
                return _statusCode;
            }

            set {
                _statusCode = value;
            }
        }
        public bool success {
            get {
                return _success;
            }

            set {
                _success = value;
            }
        }
        /// <summary>
        /// result stays null when the payload omits it or sends null, for example on a failed call.
        /// Reading result.name without a null check throws in that case.
        /// </summary>
        public ChatDetailResult result {
            get {
                return _result;
            }

            set {
                _result = value;
            }
        }
        /// <summary>
        /// currentTime is long, matching the other time-like fields, so it holds values beyond the
        /// int range.
        /// </summary>
        public long currentTime {
            get {
                return _currentTime;
            }

            set {
                _currentTime = value;
            }
        }
    }

    /// <summary>
    /// Holds one history entry with simple properties and no change notification. Assigning to it
    /// does not update any bound view.
    /// </summary>
    public class cFullChatHistory {

        private bool _IsExpert;
        private int _userId;
        private string _name;
        private string _message;
        private string _rtid;
        private string _type;
        private long _timestamp;
        private string _id;
        private string _fileName;
        private string _fileUrl;

        /// <summary>
        /// Expression-bodied accessors behave exactly like the block getters and setters in the
        /// classes above, storing and returning the backing field unchanged.
        /// </summary>
        public bool IsExpert { get => _IsExpert; set => _IsExpert = value; }
        public int userId { get => _userId; set => _userId = value; }
        public string name { get => _name; set => _name = value; }
        public string message { get => _message; set => _message = value; }
        public string rtid { get => _rtid; set => _rtid = value; }
        public string type { get => _type; set => _type = value; }
        /// <summary>
        /// timestamp is a long number, while the display class keeps its date as text. Whatever
        /// copies an entry across must do the conversion itself.
        /// </summary>
        public long timestamp { get => _timestamp; set => _timestamp = value; }
        public string id { get => _id; set => _id = value; }
        public string fileName { get => _fileName; set => _fileName = value; }
        public string fileUrl { get => _fileUrl; set => _fileUrl = value; }
    }
    /// <summary>
    /// Every setter stores the value and then calls OnPropertyChanged with its own property name,
    /// so a view bound to an instance refreshes after each assignment.
    /// </summary>
    public class cDisplayChatHistory : MeldeRix.BaseClasses.BaseNotifyViewModel {

        private bool _IsExpert;
        private bool _IsAttachement;
        private bool _IsReply;
        private bool _IsReplyAttachement;
        private int _UserId;
        private string _UserName;
        private string _Message;
        private string _ReplyMessage;
        private string _ReplyId;
        private string _MessageType;
        private string _MessageDate;
        private string _MessageId;
        private string _FileName;
        private string _FileUrl;
        private string _ReplyFileUrl;

        /// <summary>
        /// The notification fires on every assignment, even when the new value equals the old one.
        /// Re-setting the same value therefore still triggers a refresh.
        /// </summary>
        public bool IsExpert {
            get => _IsExpert;
            set {
                _IsExpert = value;
                // The name passed here is a string literal. If IsExpert is renamed without
                // updating the literal, bindings stop receiving updates for it, with no compile
                // error.
                OnPropertyChanged("IsExpert");
            }
        }
        /// <summary>
        /// The spelling IsAttachement is what bindings must use, since the literal passed to
        /// OnPropertyChanged repeats it exactly.
        /// </summary>
        public bool IsAttachement {
            get => _IsAttachement;
            set {
                _IsAttachement = value;
                OnPropertyChanged("IsAttachement");
            }
        }
        public bool IsReply {
            get => _IsReply;
            set {
                _IsReply = value;
                OnPropertyChanged("IsReply");
            }
        }
        /// <summary>
        /// The four flags are independent setters. Nothing here keeps IsReplyAttachement in step
        /// with IsReply or with ReplyFileUrl being set.
        /// </summary>
        public bool IsReplyAttachement {
            get => _IsReplyAttachement;
            set {
                _IsReplyAttachement = value;
                OnPropertyChanged("IsReplyAttachement");
            }
        }
        public int UserId {
            get => _UserId;
            set {
                _UserId = value;
                OnPropertyChanged("UserId");
            }
        }
        public string UserName {
            get => _UserName;
            set {
                _UserName = value;
                OnPropertyChanged("UserName");
            }
        }
        public string Message {
            get => _Message;
            set {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }
        public string ReplyMessage {
            get => _ReplyMessage;
            set {
                _ReplyMessage = value;
                OnPropertyChanged("ReplyMessage");
            }
        }
        /// <summary>
        /// ReplyId is a string like MessageId, so a reply points at another entry by that text
        /// identifier.
        /// </summary>
        public string ReplyId {
            get => _ReplyId;
            set {
                _ReplyId = value;
                OnPropertyChanged("ReplyId");
            }
        }
        public string MessageType {
            get => _MessageType;
            set {
                _MessageType = value;
                OnPropertyChanged("MessageType");
            }
        }
        /// <summary>
        /// MessageDate is text, not a number or DateTime, so sorting by it follows string order
        /// rather than time order unless the text format happens to sort the same way.
        /// </summary>
        public string MessageDate {
            get => _MessageDate;
            set {
                _MessageDate = value;
                OnPropertyChanged("MessageDate");
            }
        }
        public string MessageId {
            get => _MessageId;
            set {
                _MessageId = value;
                OnPropertyChanged("MessageId");
            }
        }
        public string FileName {
            get => _FileName;
            set {
                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }
        public string FileUrl {
            get => _FileUrl;
            set {
                _FileUrl = value;
                OnPropertyChanged("FileUrl");
            }
        }
        /// <summary>
        /// ReplyFileUrl is set and notified separately from FileUrl, so an entry can carry both its
        /// own attachment and the replied-to one.
        /// </summary>
        public string ReplyFileUrl {
            get => _ReplyFileUrl;
            set {
                _ReplyFileUrl = value;
                OnPropertyChanged("ReplyFileUrl");
            }
        }
    }
    /// <summary>
    /// The same "Result" title as ChatDetailResult; only the property names drive deserialization.
    /// </summary>
    [JsonObject(Title = "Result")]
    public class CustomerDetailResult {
        private int _prefId;
        private long _rdate;
        private int _ot;
        private int _eid;
        private int _uid;
        private string _fn;
        private string _ln;
        private int _gdr;
        private long _dob;
        private string _tob;
        private string _pob;
        private int _ms;
        private string _mext;
        private string _mob;
        /// <summary>
        /// The object-typed fields here take any JSON token, as in ChatDetailResult, so their
        /// runtime type depends on the payload.
        /// </summary>
        private object _em;
        private object _pfn;
        private object _pln;
        private int _pgdr;
        private object _pdob;
        private string _ptob;
        private object _ppob;
        private int _pobgeoId;
        private int _pobpartnergeoId;
        private bool _ischkd;
        /// <summary>
        /// dobtimestamp and pdobtimestamp are int while dob is long, so they hold at most
        /// 2,147,483,647, and a larger JSON number fails to deserialize into them.
        /// </summary>
        private int _dobtimestamp;
        private int _pdobtimestamp;
        private int _aliasCulture;
        private int _concernId;
        private string _concernName;
        private object _pic;

        /// <summary>
        /// Reads the same key as ChatDetailResult.prefid when deserializing, because Newtonsoft
        /// ignores case, but writes it back as "prefId".
        /// </summary>
        public int prefId {
            get {
                return _prefId;
            }

            set {
                _prefId = value;
            }
        }
        public long rdate {
            get {
                return _rdate;
            }

            set {
                _rdate = value;
            }
        }
        public int ot {
            get {
                return _ot;
            }

            set {
                _ot = value;
            }
        }
        public int eid {
            get {
                return _eid;
            }

            set {
                _eid = value;
            }
        }
        public int uid {
            get {
                return _uid;
            }

            set {
                _uid = value;
            }
        }
        public string fn {
            get {
                return _fn;
            }

            set {
                _fn = value;
            }
        }
        public string ln {
            get {
                return _ln;
            }

            set {
                _ln = value;
            }
        }
        public int gdr {
            get {
                return _gdr;
            }

            set {
                _gdr = value;
            }
        }
        public long dob {
            get {
                return _dob;
            }

            set {
                _dob = value;
            }
        }
        public string tob {
            get {
                return _tob;
            }

            set {
                _tob = value;
            }
        }
        public string pob {
            get {
                return _pob;
            }

            set {
                _pob = value;
            }
        }
        public int ms {
            get {
                return _ms;
            }

            set {
                _ms = value;
            }
        }
        public string mext {
            get {
                return _mext;
            }

            set {
                _mext = value;
            }
        }
        public string mob {
            get {
                return _mob;
            }

            set {
                _mob = value;
            }
        }
        public object em {
            get {
                return _em;
            }

            set {
                _em = value;
            }
        }
        public object pfn {
            get {
                return _pfn;
            }

            set {
                _pfn = value;
            }
        }
        public object pln {
            get {
                return _pln;
            }

            set {
                _pln = value;
            }
        }
        public int pgdr {
            get {
                return _pgdr;
            }

            set {
                _pgdr = value;
            }
        }
        public object pdob {
            get {
                return _pdob;
            }

            set {
                _pdob = value;
            }
        }
        public string ptob {
            get {
                return _ptob;
            }

            set {
                _ptob = value;
            }
        }
        public object ppob {
            get {
                return _ppob;
            }

            set {
                _ppob = value;
            }
        }
        public int pobgeoId {
            get {
                return _pobgeoId;
            }

            set {
                _pobgeoId = value;
            }
        }
        public int pobpartnergeoId {
            get {
                return _pobpartnergeoId;
            }

            set {
                _pobpartnergeoId = value;
            }
        }
        /// <summary>
        /// ischkd expects JSON true or false and stays false when the key is missing.
        /// </summary>
        public bool ischkd {
            get {
                return _ischkd;
            }

            set {
                _ischkd = value;
            }
        }
        public int dobtimestamp {
            get {
                return _dobtimestamp;
            }

            set {
                _dobtimestamp = value;
            }
        }
        public int pdobtimestamp {
            get {
                return _pdobtimestamp;
            }

            set {
                _pdobtimestamp = value;
            }
        }
        public int aliasCulture {
            get {
                return _aliasCulture;
            }

            set {
                _aliasCulture = value;
            }
        }
        public int concernId {
            get {
                return _concernId;
            }

            set {
                _concernId = value;
            }
        }
        /// <summary>
        /// concernName is stored apart from concernId. Nothing here checks that the two belong
        /// together.
        /// </summary>
        public string concernName {
            get {
                return _concernName;
            }

            set {
                _concernName = value;
            }
        }
        /// <summary>
        /// pic here is object for the same reason as ChatDetailResult.pic: any token, including
        /// null, is kept as delivered.
        /// </summary>
        public object pic {
            get {
                return _pic;
            }

            set {
                _pic = value;
            }
        }
    }

    /// <summary>
    /// Separate from ChatDetailRoot only so that result is typed as CustomerDetailResult. The other
    /// three members behave identically.
    /// </summary>
    [JsonObject(Title = "Root")]
    public class CustomerDetailRoot {
        private int _statusCode;
        private bool _success;
        private CustomerDetailResult _result;
        private long _currentTime;
        public int statusCode {
            get {
                return _statusCode;
            }

            set {
                _statusCode = value;
            }
        }
        public bool success {
            get {
                return _success;
            }

            set {
                _success = value;
            }
        }
        /// <summary>
        /// Null when the payload has no result, so check success or null before reading customer
        /// fields.
        /// </summary>
        public CustomerDetailResult result {
            get {
                return _result;
            }

            set {
                _result = value;
            }
        }
        public long currentTime {
            get {
                return _currentTime;
            }

            set {
                _currentTime = value;
            }
        }
    }
}
