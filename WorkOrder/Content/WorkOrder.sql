-- Schema of a WorkOrder database, as the queries of clsSQLiteDB imply. Content/WorkOrder.wo, the
-- template that File > New Database copies, is made from it:
--   sqlite3 WorkOrder.wo < WorkOrder.sql
-- Dates are DATETIME and money REAL, as the code's (DateTime) and (double) casts need. Deleting an
-- invoice takes its misc items (WOID NULL) and, for a void invoice, its hidden original work orders
-- with it; deleting a work order takes its items. The triggers do this where foreign keys are off
-- (System.Data.SQLite 2.x never turns them on, and Debian's SQLite starts with them off).
PRAGMA page_size = 1024;

CREATE TABLE tblDBInfo (Description TEXT);
INSERT INTO tblDBInfo (Description) VALUES ('WorkOrder');

CREATE TABLE tblInvoices (
  ID INTEGER PRIMARY KEY,
  InvoiceNo TEXT,
  InvoiceDate DATETIME,
  InvoiceStatus TEXT,
  Salesman TEXT,
  DateShipped DATETIME,
  ShipTo TEXT,
  ShippedVia TEXT,
  ListPriceX REAL,
  SoldTo TEXT,
  CurrencyType BOOLEAN,
  OurOrderNo TEXT,
  GSTNo TEXT,
  PSTNo TEXT,
  GST BOOLEAN,
  PST BOOLEAN,
  DeliveryCharge REAL,
  GSTAmount REAL,
  PSTAmount REAL,
  Total REAL);

CREATE TABLE tblWOs (
  ID INTEGER PRIMARY KEY,
  InvoiceID INTEGER REFERENCES tblInvoices(ID) ON DELETE CASCADE,
  WONo TEXT,
  EntryDate DATETIME,
  InvoiceNo TEXT,
  Status TEXT,
  [Desc] TEXT,
  PartNo TEXT,
  SerialNo TEXT,
  ConstNo TEXT,
  CellYear TEXT,
  Manufacturer TEXT,
  NetPrice REAL,
  Inspector TEXT,
  CustomerID INTEGER,
  Customer TEXT,
  CustomerRegNo TEXT,
  CustomerOrderNo TEXT,
  Problems TEXT,
  Results TEXT,
  ListPrice REAL,
  Amount REAL);

CREATE TABLE tblWOItems (
  ID INTEGER PRIMARY KEY,
  WOID INTEGER REFERENCES tblWOs(ID) ON DELETE CASCADE,
  WONo TEXT,
  Item TEXT,
  ListPrice REAL,
  NetPrice REAL,
  Amount REAL,
  InvoiceNo TEXT,
  InvoiceID INTEGER REFERENCES tblInvoices(ID) ON DELETE CASCADE);

CREATE TRIGGER trgInvoiceDelete AFTER DELETE ON tblInvoices BEGIN
  DELETE FROM tblWOs WHERE InvoiceID = old.ID;
  DELETE FROM tblWOItems WHERE InvoiceID = old.ID;
END;

CREATE TRIGGER trgWODelete AFTER DELETE ON tblWOs BEGIN
  DELETE FROM tblWOItems WHERE WOID = old.ID;
END;
