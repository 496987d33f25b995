-- A company's own database: goods and services, units, kinds, customers, invoices and their lines.
-- Created by DbContextEf when Databases/<DbName>.sqlite3 does not exist yet. INT columns are read as
-- int, INTEGER as Int64, REAL as double; INTEGER PRIMARY KEY numbers the rows by itself.
CREATE TABLE [Status] (
    [ID] INT PRIMARY KEY NOT NULL,
    [StatusName] TEXT
);
CREATE TABLE [Vahed] (
    [ID] INT PRIMARY KEY NOT NULL,
    [VahedName] TEXT
);
CREATE TABLE [KindKala] (
    [ID] INT PRIMARY KEY NOT NULL,
    [KindName] TEXT
);
CREATE TABLE [KindCustomer] (
    [ID] INT PRIMARY KEY NOT NULL,
    [KindName] TEXT
);
CREATE TABLE [Kala] (
    [ID] INTEGER PRIMARY KEY,
    [Code] INTEGER NOT NULL DEFAULT 0,
    [CharName] TEXT,
    [BgColor] TEXT,
    [TaxId] TEXT,
    [KalaName] TEXT,
    [Kind] INT NOT NULL,
    [Vahed] INT NOT NULL,
    [NerkhArzesh] REAL NOT NULL DEFAULT 0,
    [NerkhVojooh] REAL NOT NULL DEFAULT 0,
    [MozooVojooh] TEXT,
    [MozooSaierMaliat] TEXT,
    [NerkhSaierMaliat] REAL NOT NULL DEFAULT 0,
    [Barcode] TEXT,
    [Status] INT NOT NULL DEFAULT 1
);
CREATE TABLE [Customer] (
    [ID] INTEGER PRIMARY KEY,
    [Code] INTEGER NOT NULL DEFAULT 0,
    [CharName] TEXT,
    [BgColor] TEXT,
    [CustomerName] TEXT,
    [Kind] INT NOT NULL,
    [NationalCode] TEXT,
    [CodeEghtesadi] TEXT,
    [CodePosti] TEXT,
    [Tell] TEXT,
    [Address] TEXT,
    [CodeShobe] TEXT,
    [PassportId] TEXT,
    [Status] INT NOT NULL DEFAULT 1
);
-- Mozoo: 1 فروش, 2 اصلاحی, 3 ابطالی, 4 برگشت از فروش. TaxStatus: 0 not sent, 1 accepted, 2 rejected.
CREATE TABLE [Invoice] (
    [ID] INTEGER PRIMARY KEY,
    [Customer] INTEGER NOT NULL,
    [InvoiceDate] DATETIME NOT NULL,
    [Mozoo] INT NOT NULL,
    [TaxStatus] INT NOT NULL DEFAULT 0
);
CREATE TABLE [InvoiceDetail] (
    [ID] INTEGER PRIMARY KEY,
    [Invoice] INTEGER NOT NULL,
    [Kala] INTEGER NOT NULL,
    [Tedad] REAL NOT NULL,
    [Fee] REAL NOT NULL
);

INSERT INTO [Status] ([ID], [StatusName]) VALUES (1, 'فعال'), (2, 'غیر فعال');
INSERT INTO [Vahed] ([ID], [VahedName]) VALUES (1, 'عدد'), (2, 'کیلوگرم'), (3, 'متر'), (4, 'لیتر'), (5, 'بسته'), (6, 'ساعت');
INSERT INTO [KindKala] ([ID], [KindName]) VALUES (1, 'کالا'), (2, 'خدمت');
INSERT INTO [KindCustomer] ([ID], [KindName]) VALUES (1, 'حقیقی'), (2, 'حقوقی'), (3, 'مشارکت مدنی'), (4, 'اتباع غیر ایرانی'), (5, 'مصرف کننده نهایی');
