// Stand-in for Plugin.PushNotification (not served here): the phone's push service.
// Registering issues a new token through OnTokenRefresh; the host raises received and opened notifications.
using System;
using System.Collections.Generic;

namespace Plugin.PushNotification
{
    public static class CrossPushNotification
    {
        public static PushNotificationImplementation Current { get; } = new PushNotificationImplementation();
    }

    public class PushNotificationTokenEventArgs : EventArgs
    {
        public PushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class PushNotificationDataEventArgs : EventArgs
    {
        public PushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class PushNotificationResponseEventArgs : EventArgs
    {
        public PushNotificationResponseEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class PushNotificationErrorEventArgs : EventArgs
    {
        public PushNotificationErrorEventArgs(string message) { Message = message; }
        public string Message { get; }
    }

    public class PushNotificationImplementation
    {
        public string Token { get; private set; } = string.Empty;

        public event EventHandler<PushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;
        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationAction;
        public event EventHandler<PushNotificationDataEventArgs> OnNotificationDeleted;
        public event EventHandler<PushNotificationErrorEventArgs> OnNotificationError;

        /// <summary>Issues a new token, as the push service does after registration.</summary>
        public void RegisterForPushNotifications()
        {
            // The token is a new GUID made at once, and OnTokenRefresh fires before this returns;
            // the library gets its token from the platform's push service, later.
            Token = Guid.NewGuid().ToString("N");
            OnTokenRefresh?.Invoke(this, new PushNotificationTokenEventArgs(Token));
        }

        public void UnregisterForPushNotifications()
        {
            // Only clears Token; the library also unregisters the device from the push service.
            Token = string.Empty;
        }

        public void RaiseNotificationReceived(IDictionary<string, object> data)
        {
            OnNotificationReceived?.Invoke(this, new PushNotificationDataEventArgs(data));
        }

        public void RaiseNotificationOpened(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new PushNotificationResponseEventArgs(data));
        }
    }
}
