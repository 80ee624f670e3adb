-- Schema of the WM database (SQLite, in the place of the Access file), with the rows that a new
-- database starts from. Dates are stored as text, yyyy-MM-dd HH:mm:ss.

CREATE TABLE DBVersion (
    VersID INTEGER PRIMARY KEY,
    MajoVer INTEGER NOT NULL,
    MinoVer INTEGER NOT NULL,
    BuilVer INTEGER NOT NULL,
    UpdaDate TEXT
);
INSERT INTO DBVersion (MajoVer, MinoVer, BuilVer, UpdaDate) VALUES (1, 0, 0, '2026-12-13 00:00:00');

-- The lowest database version that each application version needs.
CREATE TABLE MinDBVersion (
    ApplMajoVer INTEGER NOT NULL,
    ApplMinoVer INTEGER NOT NULL,
    ApplBuilVer INTEGER NOT NULL,
    MajoVer INTEGER NOT NULL,
    MinoVer INTEGER NOT NULL,
    BuilVer INTEGER NOT NULL,
    PRIMARY KEY (ApplMajoVer, ApplMinoVer, ApplBuilVer)
);
INSERT INTO MinDBVersion VALUES (1, 0, 0, 1, 0, 0);

CREATE TABLE ApplSettings (
    SettID INTEGER PRIMARY KEY,
    SettName TEXT NOT NULL,
    SettValu TEXT
);
-- The standard edition's account limit.
INSERT INTO ApplSettings VALUES (1, 'TotalAccountsAllowed', '4');

CREATE TABLE ReportThemeColors (
    RepoName TEXT NOT NULL,
    ItemName TEXT NOT NULL,
    ColoCode TEXT NOT NULL,
    PRIMARY KEY (RepoName, ItemName)
);

CREATE TABLE Holidays (
    HoliDate TEXT PRIMARY KEY,
    HoliDesc TEXT
);

-- One row for each licensed add-on; a new database has none.
CREATE TABLE AddonLicenses (
    AddoType INTEGER PRIMARY KEY,
    LiceKey TEXT NOT NULL,
    "Extra Info" TEXT
);

CREATE TABLE Groups (
    GrouID INTEGER PRIMARY KEY,
    GrouName TEXT NOT NULL,
    HeadMembID INTEGER
);
INSERT INTO Groups (GrouID, GrouName) VALUES (1, 'Family');

CREATE TABLE Accounts (
    AccoID INTEGER PRIMARY KEY,
    AccoName TEXT NOT NULL,
    GrouID INTEGER NOT NULL DEFAULT 1 REFERENCES Groups (GrouID),
    CustIdenNumb TEXT
);
