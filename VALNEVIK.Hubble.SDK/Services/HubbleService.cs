/*
 * Runs a native tracking session behind a handle. Initialize obtains the handle, the setters and
 * Track forward data to the native library, and the finalizer releases the handle. A handle of 0
 * means not initialized, so every call made before Initialize succeeds returns without doing
 * anything. Initialize rethrows failures as HubbleWrapperException; the other members swallow
 * native failures so that tracking never throws into the caller. Track does its work on a
 * thread-pool task.
 */
using System;
using System.Threading.Tasks;
using VALNEVIK.Hubble.SDK.ErrorHandlers;
using VALNEVIK.Hubble.SDK.Models;
using VALNEVIK.Hubble.SDK.Wrappers;
using Newtonsoft.Json;

namespace VALNEVIK.Hubble.SDK.Services
{
    internal class HubbleService : IHubbleService
    {
        private readonly IHubbleCoreWrapper _hubbleCoreWrapper;
        private readonly IHubbleConfiguration _hubbleConfiguration;
        /// <summary>
        /// Stays zero until native initialization returns a nonzero handle; every public method
        /// checks it first.
        /// </summary>
        private uint _hubbleHandle;

        public void SetIdentityToken(string identityToken)
        {
            if (_hubbleHandle == 0)
            {
                return;
            }

            try
            {
                _hubbleCoreWrapper.HubbleSetIdentityTokenW(_hubbleHandle, identityToken);
            }
            catch
            {
                // ignored
            }
        }

        public void SetSessionId(string sessionId)
        {
            if (_hubbleHandle == 0)
            {
                return;
            }

            try
            {
                _hubbleCoreWrapper.HubbleSetSessionIdW(_hubbleHandle, sessionId);
            }
            catch
            {
                // ignored
            }
        }

        public void SetAttributes(IAttributes attributes)
        {
            if (_hubbleHandle == 0)
            {
                return;
            }

            InternalSetAttributes(attributes);
        }
        internal void InternalSetAttributes(IAttributes attributes)
        {
            if (attributes == null)
            {
                return;
            }

            try
            {
                // A map holding plan=pro is sent as the JSON text {"plan":"pro"}; an empty map is
                // sent as {}.
                var json = JsonConvert.SerializeObject(attributes.AttributeDictionary);
                _hubbleCoreWrapper.HubbleSetCustomAttributesW(_hubbleHandle, json);
            }
            catch
            {
                // ignored
            }
        }

        public Task Track(IFeature feature)
        {
            if (_hubbleHandle == 0)
            {
                // Returns null rather than a completed task when uninitialized, so callers must
                // check the result before awaiting it.
                return null;
            }

            // InternalTrack catches its own exceptions, so the returned task completes without a
            // fault even when the native call fails.
            return Task.Factory.StartNew(() => { InternalTrack(feature); });
        }

        internal void InternalTrack(IFeature feature)
        {
            if (feature == null)
            {
                return;
            }

            try
            {
                // Features with metrics go through the metric entry point along with their JSON
                // event data; any other IFeature goes through the plain entry point.
                if (feature is ITrackable)
                {
                    var json = JsonConvert.SerializeObject(feature);
                    _hubbleCoreWrapper.HubbleTrackMetricW(_hubbleHandle
                        , feature.FeatureId, feature.Reference, json);
                }
                else
                {
                    _hubbleCoreWrapper.HubbleTrackW(_hubbleHandle
                        , feature.FeatureId, feature.Reference);
                }
            }
            catch
            {
                // ignored
            }
        }

        public HubbleService(IHubbleCoreWrapper hubbleCoreWrapper
            , IHubbleConfiguration hubbleConfiguration)
        {
            _hubbleCoreWrapper = hubbleCoreWrapper;
            _hubbleConfiguration = hubbleConfiguration;
        }

        public void Initialize()
        {
            // Calls after a successful start do nothing; if the native call returned 0, a later
            // call tries again.
            if (_hubbleHandle != 0)
                return;

            try
            {
                // Null is passed for the cache file path, the user classification and the user
                // identifier.
                _hubbleHandle = _hubbleCoreWrapper.HubbleInitializeW(
                    _hubbleConfiguration.AppIdentifier, _hubbleConfiguration.ApiKey, _hubbleConfiguration.EnvironmentId, null
                    , _hubbleConfiguration.BuildNumber, _hubbleConfiguration.DisplayVersion, _hubbleConfiguration.ClientId, null, null);
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is kept, giving text such as
                // "FailedToInitialize: <message>".
                throw new HubbleWrapperException(HubbleWrapperExceptionCodes.FailedToInitialize, ex.Message);
            }
        }

        /// <summary>
        /// Releases the native handle when the object is finalized; errors are ignored because an
        /// exception escaping a finalizer would end the process.
        /// </summary>
        ~HubbleService()
        {
            if (_hubbleHandle != 0)
            {
                try
                {
                    _hubbleCoreWrapper.HubbleFinalizeW(_hubbleHandle);
                }
                catch
                {
                    // ignored
                }
            }
        }
    }
}
