-- A provisioned practice database with sync enabled.
INSERT INTO AF_OnlineProvisioning (DataSetId, ProductId) VALUES ('11111111-1111-1111-1111-111111111111', 101);
INSERT INTO Configuration (Keyname, KeyValue) VALUES ('pmo_sync_enabled', 'True');
INSERT INTO UserProperties (EmployeeId, SecondKey, XMLData) VALUES (7, 'PracticeToken', '<PracticeSettings><Token>crypt</Token></PracticeSettings>');
