-- The tables of the UserStatus database (cUserStatus), created when the database is opened.
-- Dates are kept as text in the one format GlobalObjects.ToCustomDate writes; enum values are
-- kept by name, except UserData.OnlineStatus, which is kept as its number.

CREATE TABLE IF NOT EXISTS ChatActivity (
    Id                  INTEGER PRIMARY KEY AUTOINCREMENT,
    PsychicId           INTEGER,
    Datetime            TEXT,
    RequestTime         TEXT,
    ResponseTime        TEXT,
    ResponceType        TEXT,
    RoomId              TEXT,
    UserId              TEXT,
    ChatAcceptInSeconds INTEGER
);

CREATE TABLE IF NOT EXISTS NotificationActivity (
    Id           INTEGER PRIMARY KEY AUTOINCREMENT,
    PsychicId    INTEGER,
    Datetime     TEXT,
    RequestTime  TEXT,
    ResponseTime TEXT,
    ResponseType TEXT,
    AlertType    TEXT
);

CREATE TABLE IF NOT EXISTS CallActivity (
    Id           INTEGER PRIMARY KEY AUTOINCREMENT,
    PsychicId    INTEGER,
    CallOnTime   TEXT,
    CallEndTime  TEXT,
    ResponceType TEXT,
    CallId       TEXT,
    UserId       TEXT,
    Datetime     TEXT
);

CREATE TABLE IF NOT EXISTS UserData (
    Id           INTEGER PRIMARY KEY AUTOINCREMENT,
    PsychicId    INTEGER,
    creationTime TEXT,
    OnlineStatus INTEGER,
    Reason       TEXT,
    proxyIP      TEXT
);
