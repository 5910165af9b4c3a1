-- A provisioned practice database that the lookup file names only once it is rewritten.
INSERT INTO AF_OnlineProvisioning (DataSetId, ProductId) VALUES ('33333333-3333-3333-3333-333333333333', 101);
