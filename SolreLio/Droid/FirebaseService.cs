/*
 * Android application class that initializes the push notification plugin once when the app
 * process starts, names a default notification channel on Android 8.0 and later, and subscribes to
 * received notifications.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Plugin.PushNotification;
using Plugin.PushNotification.Abstractions;
using static Plugin.PushNotification.PushNotificationManager;

namespace SolreLio.Droid
{
    [Application]
    public class FirebaseService : Application
    {
        /// <summary>
        /// Android needs this handle constructor to create the managed instance of the application
        /// class.
        /// </summary>
        public FirebaseService(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // THIS METHOD MUST BE PLACED IN OnCreate()
            Initialize(this, false, true, true);

            // Notification channels exist only from Android 8.0 (API 26), so older versions skip
            // the channel settings.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                DefaultNotificationChannelId = "DefaultChannel";
                DefaultNotificationChannelName = "General";
            }

            CrossPushNotification.Current.OnNotificationReceived += (s, p) =>
            {
            };
        }
    }
}
