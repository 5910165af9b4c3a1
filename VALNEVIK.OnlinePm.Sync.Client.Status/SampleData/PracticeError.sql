-- Sample practice database PracticeError for the SQL Server stand-in.
INSERT INTO AF_OnlineProvisioning (DataSetId, ProductId) VALUES ('a1a1a1a1-0000-4000-8000-000000000003', 101);
INSERT INTO Configuration (Keyname, KeyValue) VALUES ('pmo_sync_enabled', 'True');
INSERT INTO pmo_SyncConfiguration (Keyname, KeyValue, KeyHidden) VALUES ('pmo_sync_SyncStatus', '2', 1);
INSERT INTO pmo_SyncConfiguration (Keyname, KeyValue, KeyHidden) VALUES ('pmo_sync_LastStatusUpdate', CONVERT(VARCHAR(28), CAST(GETUTCDATE() AS DATETIMEOFFSET), 127), 1);
INSERT INTO UserProperties (EmployeeId, SecondKey, XMLData) VALUES (7, 'PracticeToken', '<PracticeSettings><Token>NJ71VDAKqqLAToRVE0SYYEAooqlz+FVG31DgEHOAmaA=</Token></PracticeSettings>');
