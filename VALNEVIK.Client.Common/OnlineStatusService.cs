/*
 * Pings a fixed pair of public endpoints through PingService and reduces the results to a
 * traffic-light status: Red when every endpoint fails or no results come back, Green when all
 * succeed, and Amber otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Client.Common
{
    public class OnlineStatusService
    {
        /// <summary>
        /// This field is static, so every new instance's constructor replaces it and all instances
        /// share the latest PingService.
        /// </summary>
        private static PingService _pingService;
        public PingResult OnlineStatus { get; private set; }

        public OnlineStatusService()
        {
            _pingService = new PingService();
        }

        public void PingAsync()
        {
            var endpoints = new List<string> { "http://www.microsoft.com/", "http://www.google.com/" };
            var endpointStatuses = _pingService.CheckUriAvailability(endpoints).ToList();

            if (endpointStatuses.Count>0)
            {
                // With two endpoints, one true and one false gives counts of 1 and 1; neither
                // equals 2, so the status is Amber.
                if (endpointStatuses.FindAll(x => x.Value == false).Count == endpoints.Count) { OnlineStatus = PingResult.Red; return; }
                if (endpointStatuses.FindAll(x => x.Value).Count == endpoints.Count) { OnlineStatus = PingResult.Green; return; }
                OnlineStatus = PingResult.Amber;
                return;
            }
            else
            {
                OnlineStatus = PingResult.Red;
            }
        }
    }
}
