-- The main database: settings, companies, statuses and the user. Created by DbContextEf when
-- Databases/Maindb.sqlite3 does not exist yet. INT columns are read as int, INTEGER as Int64.
CREATE TABLE [ApplicationSetting] (
    [ID] INT PRIMARY KEY NOT NULL,
    [Key] TEXT NOT NULL,
    [Value] TEXT
);
CREATE TABLE [Status] (
    [ID] INT PRIMARY KEY NOT NULL,
    [StatusName] TEXT
);
CREATE TABLE [Company] (
    [ID] INT PRIMARY KEY NOT NULL,
    [CompanyName] TEXT,
    [CharName] TEXT,
    [BgColor] TEXT,
    [CodeEghtesadi] TEXT,
    [IdTax] TEXT,
    [PvKey] TEXT,
    [PubKey] TEXT,
    [PubKeyOrg] TEXT,
    [PostalCode] TEXT,
    [Address] TEXT,
    [Tell] TEXT,
    [CodeShobe] TEXT,
    [SabtGharardadId] TEXT,
    [CodeGomrokEzhar] TEXT,
    [CodeEghtesadiAzhans] TEXT,
    [DbName] TEXT NOT NULL,
    [Status] INT NOT NULL DEFAULT 1
);
CREATE TABLE [User] (
    [ID] INT PRIMARY KEY NOT NULL,
    [UserName] TEXT,
    [Password] TEXT
);

-- StoreState: 20 characters, the store flag (0 or 1) at the eleventh, as winActivation writes it.
INSERT INTO [ApplicationSetting] ([ID], [Key], [Value]) VALUES
    (1, 'maximize_mainwindow', 'false'),
    (2, 'StoreState', 'Kx7Qm2Rt9W0Zp4Ls8Vn3'),
    (3, 'tax_apiversion', 'v1'),
    (4, 'tax_baseurl', 'http://localhost/');
INSERT INTO [Status] ([ID], [StatusName]) VALUES (1, 'فعال'), (2, 'غیر فعال');
INSERT INTO [Company] ([ID], [CompanyName], [IdTax], [PvKey], [DbName], [Status]) VALUES (1, 'شرکت نمونه', '', '', 'Company1', 1);
INSERT INTO [User] ([ID], [UserName], [Password]) VALUES (1, 'admin', 'admin');
