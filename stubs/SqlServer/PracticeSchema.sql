-- Schema of a practice database for the SQL Server stand-in: the tables that 005's Queries and
-- the status program read and write. Text compares ignoring case, as on SQL Server.
CREATE TABLE AF_OnlineProvisioning (DataSetId UNIQUEIDENTIFIER NOT NULL, ProductId INT NOT NULL);
CREATE TABLE Configuration (Keyname NVARCHAR(100) COLLATE NOCASE PRIMARY KEY, KeyValue NVARCHAR(4000) COLLATE NOCASE);
CREATE TABLE pmo_SyncConfiguration (Keyname NVARCHAR(100) COLLATE NOCASE, KeyValue NVARCHAR(4000) COLLATE NOCASE, KeyHidden BIT, KeyComment NVARCHAR(4000));
CREATE TABLE UserProperties (EmployeeId INT NOT NULL, SecondKey NVARCHAR(100) COLLATE NOCASE NOT NULL, XMLData NVARCHAR(4000));
