// Stand-in for the Plugin.FirebasePushNotification package: the events the app handles; the device hands it the push token.
using System;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs { }

    /// <summary>The device calls RefreshToken when the platform hands it a token; no notification is ever opened here.</summary>
    public class FirebasePushNotificationManager
    {
        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened { add { } remove { } }

        public void RefreshToken(string token)
        {
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }
}
