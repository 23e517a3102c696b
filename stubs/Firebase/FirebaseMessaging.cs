// Stand-in for Firebase Cloud Messaging: handlers can be added, no token or message ever arrives.
using System;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public string From { get; internal set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived { add { } remove { } }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived { add { } remove { } }
    }
}
