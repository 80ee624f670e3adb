-- Schema of the outside price file (SQLite, in the place of the Access .mdb file) from which
-- TransferLIFundNAVToWMagicDB and TransferStockPricesToWMagicDB copy NAVs and prices.

CREATE TABLE FundNAVs (
    FundID INTEGER NOT NULL,
    NAVDate DATETIME NOT NULL,
    NAV REAL NOT NULL,
    PRIMARY KEY (FundID, NAVDate)
);

CREATE TABLE ScripPrices (
    ScriID INTEGER NOT NULL,
    ExchID INTEGER NOT NULL,
    PricDate DATETIME NOT NULL,
    OpenPric REAL,
    HighPric REAL,
    LowPric REAL,
    ClosPric REAL,
    PRIMARY KEY (ScriID, ExchID, PricDate)
);
