/*
 * SQL text for client start-up: registering, reading and removing the sync client entry in
 * pmo_SyncConfiguration, reading the sync-enabled flag and provisioned data set, loading practice
 * settings XML, and rebuilding a contact-access view. Most queries check sys.tables first and
 * return a single NULL row when the table is absent, so callers can tell a missing table from a
 * missing row.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Queries
{
	public static class Init  
	{
        public const string SyncEnabled = @"pmo_sync_enabled";

        /// <summary>
        /// Builds the insert by string formatting: single quotes in macAddress are doubled, so a'b
        /// becomes a''b, and null becomes an empty string. DateTime.Now is formatted with the
        /// current culture into KeyComment. Nothing happens if the table does not exist.
        /// </summary>
        public static string RegisterSyncClient(string macAddress)
        {
            return  string.Format(@"IF EXISTS (select * from sys.tables where name = 'pmo_SyncConfiguration')
                    INSERT INTO [dbo].[pmo_SyncConfiguration] (Keyname, KeyValue, KeyComment) 
                    VALUES ('{0}', '{1}', '{2}')", RegisteredSyncClient, (macAddress ?? string.Empty).Replace("'", "''"), DateTime.Now);
        }

        /// <summary>
        /// Reads [dbo].[Configuration], not pmo_SyncConfiguration, and has no sys.tables guard, so
        /// it relies on that table existing.
        /// </summary>
        public static string GetSyncEnabled = string.Format(@"SELECT [KeyValue] FROM [dbo].[Configuration] WHERE Keyname = '{0}'", SyncEnabled);
        
        /// <summary>
        /// The formatted text filters on ProductId = 101. If the table is absent, one NULL row
        /// comes back; if it exists with no match, zero rows come back; several matching rows give
        /// several ids.
        /// </summary>
        public static string GetProvisionedDatasetId = string.Format(@"IF EXISTS (select * from sys.tables where name = 'AF_OnlineProvisioning') 
        SELECT [DataSetId] FROM [dbo].[AF_OnlineProvisioning] WHERE (ProductId = {0}) 
        ELSE
        SELECT NULL AS [DataSetId]", Constants.Products.PracticeManagerOnline);

        /// <summary>
        /// Fixed EmployeeId and SecondKey; the SecondKey equals Tokens.PracticeSettingsSalt. It
        /// returns zero rows if no such property exists.
        /// </summary>
        public static string GetPracticeMyValnevikSettingsModelXml =
            @"SELECT [XMLData] FROM [dbo].[UserProperties] WHERE ([EmployeeId] = 7 AND [SecondKey] = 'PracticeToken')";

        /// <summary>
        /// Being const, it is inlined at compile time, so its place after RegisterSyncClient and
        /// GetSyncEnabled does not matter. As a static readonly field, textual initializer order
        /// would apply.
        /// </summary>
        private const string RegisteredSyncClient = @"registered_sync_client";

        /// <summary>
        /// One KeyValue row when registered, zero rows when not, or a single NULL row when the
        /// table is missing.
        /// </summary>
        public static readonly string GetRegisteredSyncClient = String.Format(@"IF EXISTS (select * from sys.tables where name = 'pmo_SyncConfiguration')
            SELECT [KeyValue] FROM [dbo].[pmo_SyncConfiguration] WHERE Keyname = '{0}'
        ELSE
            SELECT NULL AS [KeyValue]
        ", RegisteredSyncClient);

        /// <summary>
        /// Repeats the registered_sync_client key as a literal instead of using
        /// RegisteredSyncClient, so both must change together; it does nothing if the table is
        /// absent.
        /// </summary>
        public static readonly string RemoveRegisteredSyncClient =
            @"IF EXISTS(select* from sys.tables where name = 'pmo_SyncConfiguration')
            DELETE FROM [dbo].[pmo_SyncConfiguration] WHERE Keyname = 'registered_sync_client'";


        /// <summary>
        /// Drops both views, then recreates only AM_ContactUserAccess inside EXEC, because CREATE
        /// VIEW must start its own batch; for that reason the inner quotes are doubled. Users are
        /// employees with a 'Token' property whose email comes from the XML Username. Limited or
        /// inactive users get their team's restricted contacts, with ContactUid nulled when
        /// inactive. A team contact that is not restricted yields a NULL ContactId row, so a user
        /// with 3 team contacts, 1 restricted, gets that contact plus one NULL row after UNION
        /// dedupes. Active full-access users with an email get every restricted contact.
        /// </summary>
        public static string CreateRestrictedClientPermissionsView = @"
            IF EXISTS (SELECT * FROM sysobjects WHERE name='AM_ClientUserAccess' AND xtype='V')
            BEGIN
                DROP VIEW [dbo].[AM_ClientUserAccess]
            END

            IF EXISTS (SELECT * FROM sysobjects WHERE name='AM_ContactUserAccess' AND xtype='V')
            BEGIN
                DROP VIEW [dbo].[AM_ContactUserAccess]
            END
            
	       EXEC('
	            CREATE VIEW [dbo].[AM_ContactUserAccess]
                AS
	            WITH RestrictedContacts(ContactId, ContactUid)
	            AS 
	            (
		            SELECT
			            Contact.ContactID
                        , Contact.RowGuid ContactUid
		            FROM 
			            Contact
		            WHERE 
			            Contact.RestrictedClientTeamAccess = 1			
	            ),
	            MyDotUsers (EmployeeId, ValnevikUserEmail, FullAccess, Inactive)
	            AS
	            (
		            SELECT 
			            Employee.EmployeeID
			            , CAST(XMLData AS XML).value(''(/MyDotCredential/Username)[1]'', ''varchar(100)'') AS ValnevikUserEmail
			            , Employee.FullAccess
			            , Employee.Inactive
		            FROM
			            Employee
		            INNER JOIN 
			            UserProperties ON Employee.EmployeeID = UserProperties.EmployeeId AND UserProperties.SecondKey = ''Token''
	            )
		             
	            SELECT
		              MyDotUsers.EmployeeID
		            , MyDotUsers.ValnevikUserEmail
		            , RestrictedContacts.ContactId
		            , CASE WHEN MyDotUsers.Inactive = 0 
			               THEN RestrictedContacts.ContactUid
			               ELSE NULL
			               END AS ContactUid
	            FROM MyDotUsers
	            LEFT JOIN ContactTeam ON MyDotUsers.EmployeeID = ContactTeam.EmployeeID
	            LEFT JOIN RestrictedContacts ON  RestrictedContacts.ContactID = ContactTeam.ContactId
	            WHERE 
		            MyDotUsers.FullAccess = 0 OR MyDotUsers.Inactive = 1

	            UNION

	            SELECT
		              MyDotUsers.EmployeeID
		            , MyDotUsers.ValnevikUserEmail
		            , RestrictedContacts.ContactId
		            , RestrictedContacts.ContactUid
	            FROM RestrictedContacts CROSS JOIN MyDotUsers
	            WHERE 
		            MyDotUsers.FullAccess = 1
		            AND 
		            MyDotUsers.Inactive = 0
		            AND 
		            ISNULL(MyDotUsers.ValnevikUserEmail, '''') != ''''
	            ')
            ";
        }
}
