-- Schema of the WM database (SQLite, in the place of the Access file), with the rows that a new
-- database starts from. Dates are stored as text, yyyy-MM-dd HH:mm:ss, in columns declared DATETIME.

CREATE TABLE DBVersion (
    VersID INTEGER PRIMARY KEY,
    MajoVer INTEGER NOT NULL,
    MinoVer INTEGER NOT NULL,
    BuilVer INTEGER NOT NULL,
    UpdaDate DATETIME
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
    GrouID INTEGER NOT NULL DEFAULT 1,
    CustIdenNumb TEXT
);

-- The product groups (ProductCategory values) that each product belongs to.
CREATE TABLE ProductCategories (
    ProdID INTEGER NOT NULL,
    ProdGrouID INTEGER NOT NULL,
    PRIMARY KEY (ProdID, ProdGrouID)
);

CREATE TABLE Brokers (
    BrokID INTEGER PRIMARY KEY,
    BrokName TEXT NOT NULL,
    ContNumb TEXT
);

-- The agent of this installation: one row at the most.
CREATE TABLE AgentInfo (
    AgenID INTEGER PRIMARY KEY,
    AgenName TEXT NOT NULL,
    AgenCode TEXT,
    ContNumb TEXT
);

CREATE TABLE Policies (
    PoliKey INTEGER PRIMARY KEY,
    AccoID INTEGER NOT NULL,
    ProdID INTEGER,
    PoliNumb TEXT NOT NULL,
    CommDate DATETIME,
    SumAssu REAL,
    PaymMode TEXT,
    InstPrem REAL,
    Term INTEGER,
    PPT INTEGER,
    FUPDate DATETIME,
    DueDate DATETIME
);

-- The cash-flow rules of a policy product. AmouReceFromYearOf and AmouReceUptoYearOf are the
-- ExpBenifitIncomeYearOf values that the first and the last inflow count from, with their years in
-- AmouReceFromYear and AmouReceUptoYear; Intervals is the step in years between inflows.
-- AmtExpePer is the percentage of the PolicyCashFlowRuleAmountExpected value in AmtExpePerof, and
-- IsComp says whether an increase compounds.
CREATE TABLE CashFlowRules (
    RuleID INTEGER PRIMARY KEY,
    ProdID INTEGER NOT NULL,
    AmouReceFromYear INTEGER NOT NULL,
    AmouReceFromYearOf INTEGER NOT NULL,
    AmouReceUptoYear INTEGER NOT NULL,
    AmouReceUptoYearOf INTEGER NOT NULL,
    Intervals INTEGER NOT NULL,
    AmtExpePerof INTEGER NOT NULL,
    AmtExpePer INTEGER NOT NULL,
    IsComp INTEGER NOT NULL DEFAULT 0,
    CashFlowType TEXT,
    CashFlowDesc TEXT
);

-- The premium periods of a policy, from which PremiumScheduleTableGet makes its due dates.
CREATE TABLE PremiumPeriods (
    PoliKey INTEGER NOT NULL,
    StarDate DATETIME NOT NULL,
    EndDate DATETIME NOT NULL,
    PaymMode TEXT,
    InstPrem REAL,
    AnnuPrem REAL
);

CREATE TABLE PremiumDeposits (
    DepoID INTEGER PRIMARY KEY,
    PoliKey INTEGER NOT NULL,
    DepoDate DATETIME NOT NULL,
    Amou REAL,
    BankAccoID INTEGER,
    CredCardID INTEGER
);

-- Schemes. SaveSchemeData stores the scheme data (ScheInfo) against the other-info text
-- (OtheInfo), with the WMEditionType (EditType) that saved it.
CREATE TABLE Schemes (
    ScheCode INTEGER PRIMARY KEY,
    ScheName TEXT,
    ScheInfo TEXT,
    OtheInfo TEXT UNIQUE,
    EditType INTEGER
);

-- The rates of a scheme, each in force from its EffeDate.
CREATE TABLE SchemeRates (
    ScheCode INTEGER NOT NULL,
    EffeDate DATETIME NOT NULL,
    Rate REAL NOT NULL,
    CompMode TEXT,
    PRIMARY KEY (ScheCode, EffeDate)
);

-- The premature-withdrawal rate of a scheme for money held from FromMont to UptoMont whole months.
CREATE TABLE PreMatuRates (
    ScheCode INTEGER NOT NULL,
    FromMont INTEGER NOT NULL,
    UptoMont INTEGER NOT NULL,
    Rate REAL NOT NULL
);

-- The units that a unit-linked policy holds in each of its funds.
CREATE TABLE PolicyFunds (
    PoliKey INTEGER NOT NULL,
    FundID INTEGER NOT NULL,
    Units REAL NOT NULL,
    PRIMARY KEY (PoliKey, FundID)
);

-- NAVs of life-insurance funds, copied from the outside price file.
CREATE TABLE LIFundNAVs (
    FundID INTEGER NOT NULL,
    NAVDate DATETIME NOT NULL,
    NAV REAL NOT NULL,
    PRIMARY KEY (FundID, NAVDate)
);

-- Fixed-income transactions. An investment (InveID) has one current row; a save archives it
-- (IsArch = 1) and inserts the new one.
CREATE TABLE FITransactions (
    InveTranID INTEGER PRIMARY KEY,
    InveID INTEGER NOT NULL,
    AccoID INTEGER,
    ScheCode INTEGER,
    InveDate DATETIME,
    Amou REAL,
    Rate REAL,
    MatuDate DATETIME,
    MatuAmou REAL,
    MatuChqNo TEXT,
    MatuChqDate DATETIME,
    MatuInst TEXT,
    BankAccoID INTEGER,
    ECSTranID INTEGER,
    SITranType INTEGER,
    IsArch INTEGER NOT NULL DEFAULT 0,
    ModiBy INTEGER
);

-- ConsNAVOf is the NAV that the fund's transactions take: 1 the entry NAV, 2 the exit NAV.
CREATE TABLE Funds (
    FundID INTEGER PRIMARY KEY,
    FundName TEXT NOT NULL,
    ConsNAVOf INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE NAVs (
    FundID INTEGER NOT NULL,
    NAVDate DATETIME NOT NULL,
    EntrNAV REAL,
    ExitNAV REAL,
    PRIMARY KEY (FundID, NAVDate)
);

-- Mutual-fund transaction types; UnitSign is the sign of a type's units.
CREATE TABLE MFTranTypes (
    TranTypeID INTEGER PRIMARY KEY,
    TranTypeName TEXT NOT NULL,
    UnitSign INTEGER NOT NULL
);
INSERT INTO MFTranTypes VALUES (1, 'Purchase', 1), (2, 'Redemption', -1), (3, 'Dividend Payout', 0),
    (4, 'Dividend Reinvestment', 1), (5, 'Bonus', 1);

CREATE TABLE Folios (
    FoliID INTEGER PRIMARY KEY,
    AccoID INTEGER NOT NULL,
    FundID INTEGER NOT NULL,
    FoliNumb TEXT
);

CREATE TABLE SIPPlans (
    SIPID INTEGER PRIMARY KEY,
    FoliID INTEGER NOT NULL,
    Amou REAL,
    SIPFreq TEXT,
    StarDate DATETIME,
    EndDate DATETIME
);

-- Mutual-fund transactions; Units carry the sign of the transaction type and CBUnits is the
-- folio's balance after the transaction.
CREATE TABLE MFTransactions (
    TranID INTEGER PRIMARY KEY,
    FoliID INTEGER NOT NULL,
    TranTypeID INTEGER NOT NULL,
    TranDate DATETIME NOT NULL,
    Amou REAL,
    NettNAV REAL,
    Units REAL,
    CBUnits REAL,
    SIPID INTEGER,
    BankAccoID INTEGER,
    ModiBy INTEGER
);

CREATE TABLE StockTransactions (
    TranID INTEGER PRIMARY KEY,
    AccoID INTEGER NOT NULL,
    ScriID INTEGER NOT NULL,
    ExchID INTEGER,
    TranDate DATETIME,
    Quan REAL,
    Pric REAL,
    DemaAccoID INTEGER,
    BankAccoID INTEGER
);

-- Stock prices of each exchange (ExchID), copied from the outside price file.
CREATE TABLE StockPrices (
    ScriID INTEGER NOT NULL,
    ExchID INTEGER NOT NULL,
    PricDate DATETIME NOT NULL,
    OpenPric REAL,
    HighPric REAL,
    LowPric REAL,
    ClosPric REAL,
    PRIMARY KEY (ScriID, ExchID, PricDate)
);

-- Bank auto-debit (ECS) plans. ECSCate is a Category and InveID the investment of that
-- category: a fixed-income investment, a policy or a SIP plan.
CREATE TABLE ECSMaster (
    ECSID INTEGER PRIMARY KEY,
    ECSDesc TEXT,
    BankAccoID INTEGER NOT NULL,
    ECSType TEXT,
    Amou REAL,
    ECSFreq TEXT,
    StarDate DATETIME,
    ExpiDate DATETIME,
    CeasDate DATETIME,
    FirsDueDate DATETIME,
    DebiDay INTEGER,
    ECSCate INTEGER,
    InveID INTEGER,
    AutoPost INTEGER,
    ModiBy INTEGER
);

-- The debits of an ECS plan. Stat is NULL until the debit is marked, such as P when a
-- fixed-income transaction posts it.
CREATE TABLE ECSTransactions (
    ECSTranID INTEGER PRIMARY KEY,
    ECSID INTEGER NOT NULL,
    PropDate DATETIME NOT NULL,
    Amou REAL,
    Stat TEXT
);

-- For each WMAlertTypes value: how many days ahead its alerts are made, and whether it is on.
CREATE TABLE AlertSettings (
    AlerTypeID INTEGER PRIMARY KEY,
    PrevDays INTEGER NOT NULL,
    IsOn INTEGER NOT NULL
);
INSERT INTO AlertSettings VALUES (1, 3, 1), (2, 15, 1), (3, 30, 1);

-- Alerts made by GenerateAlerts. AlerMastID is the ECS plan, the policy or the fixed-income
-- investment that falls due; AlerStat is a WMAlertStatus value or NULL.
CREATE TABLE Alerts (
    AlerID INTEGER PRIMARY KEY,
    AlerTypeID INTEGER NOT NULL,
    AlerMastID INTEGER NOT NULL,
    DueDate DATETIME NOT NULL,
    AlerDesc TEXT,
    AlerStat INTEGER,
    UNIQUE (AlerTypeID, AlerMastID, DueDate)
);
