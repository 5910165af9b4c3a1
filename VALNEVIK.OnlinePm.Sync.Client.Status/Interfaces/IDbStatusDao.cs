/*
 * Declares three reads against a caller-supplied SqlConnection: the refresh token crypt, the
 * status-check result, and the sync-enabled flag.
 */
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;
using System.Data.SqlClient;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IDbStatusDao
    {
        string GetRefreshTokenCrypt(SqlConnection connection);
        StatusCheckResultDto GetStatusCheckResult(SqlConnection connection);
        bool GetSyncEnabled(SqlConnection connection);
    }
}
