/*
 * Public contract for tracking: call Initialize first, because the other members do nothing until
 * it has succeeded.
 */
using System.Threading.Tasks;
using VALNEVIK.Hubble.SDK.Models;

namespace VALNEVIK.Hubble.SDK.Services
{
    public interface IHubbleService
    {
        void Initialize();
        void SetSessionId(string sessionId);
        void SetIdentityToken(string identityToken);
        void SetAttributes(IAttributes attributes);
        Task Track(IFeature feature);
    }
}
