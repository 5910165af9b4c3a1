/*
 * Internal boundary between HubbleService and the native library: each member mirrors one native
 * export by name and parameters and returns its uint result. HubbleCoreWrapper implements it
 * through P/Invoke, and the factory supplies that implementation.
 */
namespace VALNEVIK.Hubble.SDK.Wrappers
{
    internal interface IHubbleCoreWrapper
    {
        #region low level api interface delegates

        /// <summary>
        /// The returned handle is what every other member takes as aHubbleHandle; the service
        /// treats 0 as failure.
        /// </summary>
        uint HubbleInitializeW(string aAppIdentifier,
            string aApiKey,
            string aEnvironmentIdentifier,
            string aCacheFilePath,
            string aAppBuildVersion
          , string aAppDisplayVersion
          , string aClientIdentifier
          , string aUserClassification
          , string aUserIdentifier);

        /// <summary>
        /// Ends the session for a handle; the service calls it from its finalizer.
        /// </summary>
        uint HubbleFinalizeW(uint aHubbleHandle);

        uint HubbleTrackW(uint aHubbleHandle,
          string featureId, string featureRef);

        uint HubbleTrackMetricW(uint aHubbleHandle,
          string featureId, string featureRef, string eventData);

        uint HubbleTrackStrMetricW(uint aHubbleHandle,
          string featureId, string featureRef, string primaryMetricName
          , string primaryMetricValue, string eventData);

        uint HubbleTrackBoolMetricW(uint aHubbleHandle,
          string featureId, string featureRef, string primaryMetricName
          , int primaryMetricValue, string eventData);

        uint HubbleTrackNumMetricW(uint aHubbleHandle,
          string featureId, string featureRef, string primaryMetricName
          , double primaryMetricValue, string eventData);

        uint HubbleSetCustomAttributesW(uint aHubbleHandle, string attributes);

        uint HubbleSetSessionIdW(uint aHubbleHandle, string sessionId);

        uint HubbleSetIdentityTokenW(uint aHubbleHandle, string identityToken);

        #endregion low level api interface delegates
    }
}
