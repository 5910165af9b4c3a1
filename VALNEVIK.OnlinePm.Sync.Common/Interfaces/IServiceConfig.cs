/*
 * Central service settings: API base URIs, sync timing and batch limits, and identity and
 * telemetry values are read-only, while the tenant, encrypted refresh token, application version
 * and feature flags have setters and can be reassigned while the service runs.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
	public interface IServiceConfig
    {
        Uri SyncApiBaseUri { get; }
        Uri ContactsApiBaseUri { get; }
        /// <summary>
        /// Given in seconds, unlike IAutoUpdateConfig, which uses minutes.
        /// </summary>
        int SyncTimerIntervalSec { get; }
        int SyncSettingsMaxIntervalSec { get; }
        int SyncCtRetentionPeriodDays { get; }
        int MaxRowsToSend { get; }
		/// <summary>
		/// Same byte-typed retry count that IRestConfig exposes, so its range is also 0 to 255.
		/// </summary>
		byte RestMaxRetryCount { get; }
		string IdsAccessToken { get; }
        string IdsExchangeStsForIdsTokenResource { get; }
        string IdsBaseUrl { get; }
        string ContactsResourceId { get; }
        string HubbleSourceKey { get; }
        string HubbleEnv { get; }
        string HubbleAppId { get; }
        Guid TenantId { get; set; }
        string RefreshTokenCrypt { get; set; }
        bool WriteBackEnabled { get; set; }
        bool TelemetryEnabled { get; set; }
        long ApplicationVersion { get; set; }
        bool SyncPracticeManagementSettingsEnabled { get; set; }
        bool SyncPracticeManagementSettingsChanged { get; set; }
        bool MetadataEnabled { get; set; }
        bool ContactSyncMaxDopEnabled { get; set; }
        bool IsDumpTableIndexingEnabled { get; set; }
    }
}
