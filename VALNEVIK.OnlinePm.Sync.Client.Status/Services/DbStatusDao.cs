/*
 * Reads a practice database's sync settings and status over a connection the caller supplies; each
 * read uses only the first row its query returns.
 */
using System.Data.SqlClient;
using System.Linq;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public class DbStatusDao : IDbStatusDao
    {
        private readonly IStatelessSqlHelper _sqlHelper;
        private readonly IXmlHelper _xmlHelper;

        public DbStatusDao(IStatelessSqlHelper sqlHelper, IXmlHelper xmlHelper)
        {
            _sqlHelper = sqlHelper;
            _xmlHelper = xmlHelper;
        }

        /// <summary>
        /// The Token node of the practice settings XML.
        /// </summary>
        public string GetRefreshTokenCrypt(SqlConnection connection)
        {
            // Only the first row's XML is searched.
            var xml = _sqlHelper.Query<string>(connection, Common.Queries.Init.GetPracticeMyValnevikSettingsModelXml).FirstOrDefault();
            return _xmlHelper.GetSingleNodeValue(xml, Tokens.PracticeSettingsRefreshTokenCryptNode);
        }

        /// <summary>
        /// Never null: with no status row, SyncStatus and LastUpdate are null.
        /// </summary>
        public StatusCheckResultDto GetStatusCheckResult(SqlConnection connection)
        {
            return _sqlHelper.Query<StatusCheckResultDto>(connection, Common.Queries.Status.GetSyncStatusForStatusApp).FirstOrDefault() ?? new StatusCheckResultDto();
        }

        public bool GetSyncEnabled(SqlConnection connection)
        {
            bool isEnabled;
            // bool.TryParse accepts only true or false, in any case. "True" enables sync, while a
            // missing row, empty text or "1" all give false.
            return bool.TryParse(_sqlHelper.Query<string>(connection, Common.Queries.Init.GetSyncEnabled).FirstOrDefault(), out isEnabled) && isEnabled;
        }
    }
}
