/*
 * Single-method abstraction for tracking an IFeature from the Hubble SDK.
 */
using VALNEVIK.Hubble.SDK.Models;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IHubbleWrapper
    {
        void Track(IFeature feature);
    }
}
