-- Sample practice database PracticeNew for the SQL Server stand-in: sync enabled, but its sync
-- service has not written a status yet.
INSERT INTO AF_OnlineProvisioning (DataSetId, ProductId) VALUES ('a1a1a1a1-0000-4000-8000-000000000006', 101);
INSERT INTO Configuration (Keyname, KeyValue) VALUES ('pmo_sync_enabled', 'True');
INSERT INTO UserProperties (EmployeeId, SecondKey, XMLData) VALUES (7, 'PracticeToken', '<PracticeSettings><Token>pT5n2hLvJJo5LhtR7DeLKTbmQuTQGrEDd6FkhAtDTiU=</Token></PracticeSettings>');
