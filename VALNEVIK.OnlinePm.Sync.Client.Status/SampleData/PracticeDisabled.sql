-- Sample practice database PracticeDisabled for the SQL Server stand-in.
INSERT INTO AF_OnlineProvisioning (DataSetId, ProductId) VALUES ('a1a1a1a1-0000-4000-8000-000000000004', 101);
INSERT INTO Configuration (Keyname, KeyValue) VALUES ('pmo_sync_enabled', 'False');
INSERT INTO pmo_SyncConfiguration (Keyname, KeyValue, KeyHidden) VALUES ('pmo_sync_SyncStatus', '2', 1);
INSERT INTO pmo_SyncConfiguration (Keyname, KeyValue, KeyHidden) VALUES ('pmo_sync_LastStatusUpdate', CONVERT(VARCHAR(28), CAST(GETUTCDATE() AS DATETIMEOFFSET), 127), 1);
INSERT INTO UserProperties (EmployeeId, SecondKey, XMLData) VALUES (7, 'PracticeToken', '<PracticeSettings><Token>YO0Gu8XId9NXiKXNWqMP8Syn9yeniq6uGbcmRsl8bl0=</Token></PracticeSettings>');
