using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Java.Lang;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Threading;
using Debug = System.Diagnostics.Debug;

namespace BrineNex.Mobile.Infrastructure
{
    public static class NotificationHelper
    {
        #region Mandatory Constants

        /// <summary>
        /// Appends the last dotted segment of the package name to a fixed prefix so the channel ID
        /// differs per app variant.
        /// </summary>
        private static string _ChannelId()
        {
            // Notification channel ids are global for the whole device.
            // We need to use a unique value here, that we utilize in
            // the above getter function.
            var appName = "com.calvidex.ralrobex".Split('.').Last();
            return "7890CB860E9B4D9E8A1FB9029B87D175" + "_" + appName;
        }

        #endregion

        // ReSharper disable InconsistentNaming
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        static readonly InterlockedBoolean ms_boolean = new InterlockedBoolean();
        // ReSharper restore InconsistentNaming

        public static void Notify(Context context, int notificationId,
            string title, string description, int smallIconId, int largeIconId,
            Intent notificationIntent)
        {
            // Check parameters
            Check.That<PreCondition>().WithId("710201001252").IsNotNull(context)
                .WithId("190702102258").IsNotNull(notificationIntent);

            // Get the Notification Manager
            var notificationManager = NotificationManager.FromContext(context);

            // Compute the pending intent
            const PendingIntentFlags attrsFlag = PendingIntentFlags.Immutable;
            // The notification ID doubles as the request code, so each ID keeps its own pending
            // intent; immutable as required on newer Android.
            var contentIntent = PendingIntent.GetActivity(context,
                notificationId, notificationIntent,
                attrsFlag);

            // Create notification
            var notificationBuilder = new Notification.Builder(context);
            
            // A drawable that is not a bitmap leaves the large icon unset rather than failing.
            var largeIcon = context.Resources.GetDrawable(largeIconId) as BitmapDrawable;
            Bitmap largeIconBmp = null;
            if (largeIcon != null)
                largeIconBmp = largeIcon.Bitmap;

            // Get default notification
            var defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            
            // Type notification that is shown on the screen status bar
            notificationBuilder.SetSmallIcon(smallIconId)
                .SetAutoCancel(true)
                .SetContentTitle(title)
                .SetSound(defaultSoundUri)
                .SetWhen(JavaSystem.CurrentTimeMillis())
                .SetColor((int)Color.Red);

            // This call takes precedence over a previous call for background notification
#pragma warning disable CA1416
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
            {
                // Colorizing only applies on Oreo and later, hence the guard.
                notificationBuilder.SetColorized(true);
            }
#pragma warning restore CA1416

            // Set the content for this notification
            notificationBuilder.SetContentIntent(contentIntent);

            if (DroidVersion.IsAndroidOreoOrAbove())
            {
                // -----------------------
                // REF: https://docs.microsoft.com/it-it/xamarin/android/platform/notifications/local-notifications-walkthrough
                if (ms_boolean.True(false))
                {
                    var appName = "com.calvidex.ralrobex".Split('.').Last();
                    var channel = new NotificationChannel(_ChannelId(),
                        appName,
                        NotificationImportance.High);
                    // Register Notification Channel
                    notificationManager.CreateNotificationChannel(channel);
                }
                // Set the notification channel for > Oreo
                notificationBuilder.SetChannelId(_ChannelId());
                // -----------------------
            }
            
            // Add description as BigTextStyle
            if (!description.IsNullOrBlank(true))
            {
                notificationBuilder
                    .SetContentText(description)
                    .SetStyle(
                        new Notification.BigTextStyle()
                        .BigText(description)
                        .SetBigContentTitle(title)
                    );
            }

            // Add an image
            if (largeIconBmp != null)
                notificationBuilder.SetLargeIcon(largeIconBmp);

            // Build the notification
            var notification = notificationBuilder.Notification;

            // Publish the notification in status bar
            notificationManager.Notify(notificationId, notification);
        }
    }
}
