-- Sample practice database PracticeStale for the SQL Server stand-in.
INSERT INTO AF_OnlineProvisioning (DataSetId, ProductId) VALUES ('a1a1a1a1-0000-4000-8000-000000000005', 101);
INSERT INTO Configuration (Keyname, KeyValue) VALUES ('pmo_sync_enabled', 'True');
INSERT INTO pmo_SyncConfiguration (Keyname, KeyValue, KeyHidden) VALUES ('pmo_sync_SyncStatus', '2', 1);
INSERT INTO pmo_SyncConfiguration (Keyname, KeyValue, KeyHidden) VALUES ('pmo_sync_LastStatusUpdate', '2020-01-01T00:00:00.000Z', 1);
INSERT INTO UserProperties (EmployeeId, SecondKey, XMLData) VALUES (7, 'PracticeToken', '<PracticeSettings><Token>TJebKtWfCpHs+ImTzTXu7hvNnM3PPSWCac60Jvu80+8=</Token></PracticeSettings>');
