/*
 * Registers the device for cloud push messages through GcmClient and reports the outcome as a
 * result object instead of throwing. The constructor stores a context and a non-empty project
 * number. Enroll then runs the device check, the manifest check and the registration in that
 * order, so a failing check stops registration.
 */
namespace BrineNex.Mobile.Bridge.CloudMessages
{
    using BrineNex.Mobile.Core.CloudMessages;
    using Android.Content;
    using Gcm.Client;
    using System;
    using System.Threading.Tasks;
    using UtilsLite;
    using UtilsLite.Diagnostics;

    public class CloudNotificationEnroller : DiagnosableObject, ICloudNotificationEnroller
    {
        private readonly Context m_context;
        private readonly string m_googleProjectNumber;

        public CloudNotificationEnroller(Context context, string googleProjectNumber)
        {
            Check.That<PreCondition>().WithId("710201000433").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000434").IsNotNullOrEmpty(googleProjectNumber);
            this.m_context = context;
            this.m_googleProjectNumber = googleProjectNumber;
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task. Any exception from the three
        /// calls goes to ExceptionManager and becomes a failure result.
        /// </summary>
        public Task<IResultInfo<Null>> Enroll()
        {
            try
            {
                GcmClient.CheckDevice(this.m_context);
                GcmClient.CheckManifest(this.m_context);
                GcmClient.Register(this.m_context, this.m_googleProjectNumber);
                return Task.FromResult<IResultInfo<Null>>(ResultInfo.Success());
            }
            catch (Exception x)
            {
                this.ExceptionManager.Manage(x);
                return Task.FromResult<IResultInfo<Null>>(ResultInfo.Failure());
            }

        }
    }
}
