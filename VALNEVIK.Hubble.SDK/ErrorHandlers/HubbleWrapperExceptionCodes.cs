/*
 * Codes naming the SDK operation that failed; the chosen name starts the exception message.
 */
namespace VALNEVIK.Hubble.SDK.ErrorHandlers
{
    public enum HubbleWrapperExceptionCodes { FailedToInitialize, FailedToTrackFeature }
}
