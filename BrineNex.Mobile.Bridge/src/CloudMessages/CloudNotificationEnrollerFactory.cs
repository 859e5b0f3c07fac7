/*
 * Builds enrollers that share the one context given to the constructor and the project number held
 * in the constant. Each Create call returns a new enroller with those same settings.
 */
namespace BrineNex.Mobile.Bridge.CloudMessages
{
    using BrineNex.Mobile.Core.CloudMessages;
    using Android.Content;
    using UtilsLite.Diagnostics;

    public class CloudNotificationEnrollerFactory : ICloudNotificationEnrollerFactory
    {
        private const string k_googleProjectNumber = "YOUR_GCM_SENDER_ID";
        private readonly Context m_context;

        public CloudNotificationEnrollerFactory(Context context)
        {
            Check.That<PreCondition>().WithId("710201000435").IsNotNull(context);
            this.m_context = context;
        }

        public ICloudNotificationEnroller Create()
        {
            return new CloudNotificationEnroller(this.m_context, k_googleProjectNumber);
        }
    }
}
