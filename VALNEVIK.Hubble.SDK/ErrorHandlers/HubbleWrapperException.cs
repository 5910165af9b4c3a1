/*
 * Exception the SDK throws for its own failures, with a code put in front of the message.
 */
using System;

namespace VALNEVIK.Hubble.SDK.ErrorHandlers
{
    public class HubbleWrapperException : Exception
    {
        public HubbleWrapperException(HubbleWrapperExceptionCodes code, string message) : base(code + ": " + message)
        {
        }
    }
}
