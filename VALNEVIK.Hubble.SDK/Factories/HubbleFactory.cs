/*
 * Hands out one shared service per process. The service and its native wrapper are built lazily on
 * the first request and reused by every factory instance after that.
 */
using System;
using VALNEVIK.Hubble.SDK.Models;
using VALNEVIK.Hubble.SDK.Services;
using VALNEVIK.Hubble.SDK.Wrappers;

namespace VALNEVIK.Hubble.SDK.Factories
{
    public class HubbleFactory : IHubbleFactory
    {
        private static IHubbleConfiguration _hubbleConfiguration;

        public HubbleFactory(IHubbleConfiguration hubbleConfiguration)
        {
            _hubbleConfiguration = hubbleConfiguration;
        }

        public IHubbleService GetHubbleService()
        {
            return HubbleService.Value;
        }

        #region lazy instances
        /// <summary>
        /// The configuration captured here is whatever the static field holds at the first
        /// GetHubbleService call; a factory constructed later overwrites the field but does not
        /// change the service already built.
        /// </summary>
        private static readonly Lazy<IHubbleService> HubbleService =
            new Lazy<IHubbleService>(() => new HubbleService(HubbleCoreWrapper.Value, _hubbleConfiguration));

        private static readonly Lazy<IHubbleCoreWrapper> HubbleCoreWrapper =
            new Lazy<IHubbleCoreWrapper>(() => new HubbleCoreWrapper());
        #endregion lazy instances
    }
}
