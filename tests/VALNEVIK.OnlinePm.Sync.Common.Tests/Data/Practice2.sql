-- A practice database not provisioned yet.
INSERT INTO Configuration (Keyname, KeyValue) VALUES ('pmo_sync_enabled', 'False');
