/*
 * Binds the native tracking library's exported functions through P/Invoke and exposes them only
 * through IHubbleCoreWrapper, so the service can be given another implementation. Each interface
 * method passes its arguments unchanged to the matching private static extern and returns the
 * native uint result. The library is loaded on the first call to any extern, so a missing DLL or
 * entry point shows up as an exception at that call, not at construction.
 */
namespace VALNEVIK.Hubble.SDK.Wrappers
{
    using System.Runtime.InteropServices;

    internal class HubbleCoreWrapper : IHubbleCoreWrapper
    {
        #region low level

        /// <summary>
        /// Every import uses cdecl and CharSet.Unicode, so .NET strings are passed as UTF-16
        /// wide-character pointers and a null string as a null pointer; EntryPoint gives the export
        /// name directly.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleInitializeW")]
        private static extern uint HubbleInitializeW(
            string aAppIdentifier,
            string aApiKey,
            string aEnvironmentIdentifier,
            string aCacheFilePath,
            string aAppBuildVersion
            , string aAppDisplayVersion
            , string aClientIdentifier
            , string aUserClassification
            , string aUserIdentifier);

        /// <summary>
        /// Takes the handle returned by HubbleInitializeW; the service calls it from its finalizer.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleFinalizeW")]
        private static extern uint HubbleFinalizeW(uint aHubbleHandle);

        /// <summary>
        /// Records a feature use with no event data.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleTrackW")]
        private static extern uint HubbleTrackW(uint aHubbleHandle,
            string featureId, string featureRef);

        /// <summary>
        /// eventData is the JSON text of a Trackable, that is, its metrics under "eventData".
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleTrackMetricW")]
        private static extern uint HubbleTrackMetricW(uint aHubbleHandle,
            string featureId, string featureRef, string eventData);

        /// <summary>
        /// This variant and the next two also carry one named primary metric, as a string, an int
        /// or a double, alongside the JSON event data.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleTrackStrMetricW")]
        private static extern uint HubbleTrackStrMetricW(uint aHubbleHandle
            , string featureId, string featureRef, string primaryMetricName
            , string primaryMetricValue, string eventData);

        /// <summary>
        /// The primary value is passed as a C# int; no bool conversion happens on this side.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleTrackBoolMetricW")]
        private static extern uint HubbleTrackBoolMetricW(uint aHubbleHandle
            , string featureId, string featureRef, string primaryMetricName
            , int primaryMetricValue, string eventData);

        /// <summary>
        /// The primary value is passed as a double.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleTrackNumMetricW")]
        private static extern uint HubbleTrackNumMetricW(uint aHubbleHandle
            , string featureId, string featureRef, string primaryMetricName
            , double primaryMetricValue, string eventData);

        /// <summary>
        /// attributes is the JSON object serialized from an IAttributes dictionary.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleSetCustomAttributesW")]
        private static extern uint HubbleSetCustomAttributesW(uint aHubbleHandle, string attributes);

        /// <summary>
        /// Only the handle and the session id string cross the boundary.
        /// </summary>
        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleSetSessionIdW")]
        private static extern uint HubbleSetSessionIdW(uint aHubbleHandle, string sessionId);

        [DllImport("VALNEVIKHubbleCore32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode
            , EntryPoint = "HubbleSetIdentityTokenW")]
        private static extern uint HubbleSetIdentityTokenW(uint aHubbleHandle, string identityToken);

        #endregion low level

        /// <summary>
        /// These are explicit interface implementations, so they can share names with the private
        /// externs without clashing; code outside this class reaches them only through the
        /// interface.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleFinalizeW(uint aHubbleHandle)
        {
            return HubbleFinalizeW(aHubbleHandle);
        }

        /// <summary>
        /// Called by InternalTrack for features that are not ITrackable.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleTrackW(uint aHubbleHandle
          , string featureId, string featureRef)
        {
            return HubbleTrackW(aHubbleHandle, featureId, featureRef);
        }

        /// <summary>
        /// Called by InternalTrack for any ITrackable, with its serialized metrics.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleTrackMetricW(uint aHubbleHandle
          , string featureId, string featureRef, string eventData)
        {
            return HubbleTrackMetricW(aHubbleHandle, featureId, featureRef, eventData);
        }

        uint IHubbleCoreWrapper.HubbleTrackStrMetricW(uint aHubbleHandle
          , string featureId, string featureRef
          , string primaryMetricName, string primaryMetricValue, string eventData)
        {
            return HubbleTrackStrMetricW(aHubbleHandle, featureId, featureRef
                , primaryMetricName, primaryMetricValue, eventData);
        }

        /// <summary>
        /// primaryMetricValue is forwarded as given, so callers choose its integer encoding.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleTrackBoolMetricW(uint aHubbleHandle
          , string featureId, string featureRef
          , string primaryMetricName, int primaryMetricValue, string eventData)
        {
            return HubbleTrackBoolMetricW(aHubbleHandle, featureId, featureRef
                , primaryMetricName, primaryMetricValue, eventData);
        }

        uint IHubbleCoreWrapper.HubbleTrackNumMetricW(uint aHubbleHandle
          , string featureId, string featureRef
          , string primaryMetricName, double primaryMetricValue, string eventData)
        {
            return HubbleTrackNumMetricW(aHubbleHandle, featureId, featureRef
                , primaryMetricName, primaryMetricValue, eventData);
        }

        /// <summary>
        /// Null arguments reach the native function as null pointers; the service passes null for
        /// the cache path and for both user fields.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleInitializeW(string aAppIdentifier
          , string aApiKey
          , string aEnvironmentIdentifier
          , string aCacheFilePath
          , string aAppBuildVersion
          , string aAppDisplayVersion
          , string aClientIdentifier
          , string aUserClassification
          , string aUserIdentifier)
        {
            return HubbleInitializeW(aAppIdentifier
              , aApiKey
              , aEnvironmentIdentifier
              , aCacheFilePath
              , aAppBuildVersion
              , aAppDisplayVersion
              , aClientIdentifier
              , aUserClassification
              , aUserIdentifier);
        }

        /// <summary>
        /// Receives the JSON built by InternalSetAttributes; HubbleService ignores the returned
        /// code.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleSetCustomAttributesW(uint aHubbleHandle, string attributes)
        {
            return HubbleSetCustomAttributesW(aHubbleHandle, attributes);
        }

        /// <summary>
        /// HubbleService ignores the returned code and skips this call while its handle is 0.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleSetSessionIdW(uint aHubbleHandle, string sessionId)
        {
            return HubbleSetSessionIdW(aHubbleHandle, sessionId);
        }

        /// <summary>
        /// As with the session id, HubbleService ignores the returned code and swallows any
        /// exception.
        /// </summary>
        uint IHubbleCoreWrapper.HubbleSetIdentityTokenW(uint aHubbleHandle, string identityToken)
        {
            return HubbleSetIdentityTokenW(aHubbleHandle, identityToken);
        }
    }
}
