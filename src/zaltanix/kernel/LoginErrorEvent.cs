using Zaltanix.Messaging;

namespace zaltanix.kernel
{
    /// <summary>
    /// Sent when logging in, registering or loading the save failed.
    /// </summary>
    public class LoginErrorEvent : IMessageBusEvent
    {
        public readonly ErrorCodes errorCode;

        public LoginErrorEvent(int result, ErrorCodes errorCode)
        {
            this.errorCode = errorCode;
        }
    }
}
