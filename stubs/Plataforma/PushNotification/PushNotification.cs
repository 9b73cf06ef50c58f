// Stand-in for Plugin.PushNotification (not served here): the token and the events the app uses,
// plus EntregarNotificacion / AbrirNotificacion / RenovarToken for the host (start, tests).
using System;
using System.Collections.Generic;
using Plugin.PushNotification.Abstractions;

namespace Plugin.PushNotification.Abstractions
{
    public interface IPushNotification
    {
        string Token { get; }
        event EventHandler<PushNotificationTokenEventArgs> OnTokenRefresh;
        event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;
        event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;
        event EventHandler<PushNotificationDataEventArgs> OnNotificationDeleted;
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
        public PushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier)
        {
            Data = data;
            Identifier = identifier;
        }
        public IDictionary<string, object> Data { get; }
        public string Identifier { get; }
    }
}

namespace Plugin.PushNotification
{
    public static class CrossPushNotification
    {
        public static IPushNotification Current => PushNotificationManager.Instancia;
    }

    public class PushNotificationManager : IPushNotification
    {
        internal static readonly PushNotificationManager Instancia = new PushNotificationManager();

        /// <summary>
        /// Stored only. This stub creates no notification channel, unlike the real plugin.
        /// </summary>
        public static string DefaultNotificationChannelId { get; set; }
        public static string DefaultNotificationChannelName { get; set; }

        public string Token { get; private set; }

        public event EventHandler<PushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;
        // The stand-in phone never deletes a notification.
        public event EventHandler<PushNotificationDataEventArgs> OnNotificationDeleted { add { } remove { } }

        /// <summary>
        /// All four arguments are ignored, and a random token is set at once without raising
        /// OnTokenRefresh. The real plugin gets its token from the push service.
        /// </summary>
        public static void Initialize(Android.Content.Context context, bool resetToken, bool createDefaultNotificationChannel, bool autoRegistration)
        {
            Instancia.Token = NuevoToken();
        }

        // Host side: the phone receives a notification.
        public static void EntregarNotificacion(IDictionary<string, object> datos)
        {
            Instancia.OnNotificationReceived?.Invoke(Instancia, new PushNotificationDataEventArgs(datos));
        }

        // Host side: the user opens a notification.
        public static void AbrirNotificacion(IDictionary<string, object> datos, string identificador = null)
        {
            Instancia.OnNotificationOpened?.Invoke(Instancia, new PushNotificationResponseEventArgs(datos, identificador));
        }

        // Host side: the push service gives the install a new token.
        public static void RenovarToken()
        {
            Instancia.Token = NuevoToken();
            Instancia.OnTokenRefresh?.Invoke(Instancia, new PushNotificationTokenEventArgs(Instancia.Token));
        }

        static string NuevoToken() => Guid.NewGuid().ToString("N");
    }
}
