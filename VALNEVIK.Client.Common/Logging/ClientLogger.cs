/*
 * Client logger built on BaseLogger for ClientAppContext; it passes an empty string to the base
 * and adds no extra event properties.
 */
using VALNEVIK.Client.Common.Model;
using VALNEVIK.Common.Logging;
using NLog;

namespace VALNEVIK.Client.Common.Logging
{
    public class ClientLogger : BaseLogger<ClientAppContext>
    {
        public ClientLogger(ClientAppContext appContext) : base(appContext, "")
        {
        }

        protected override void ConfigureAdditionalPropertiesFor(LogEventInfo logEvent)
        {
        }
    }
}
