/*
 * Hands out one shared CloudNotificationEnroller built on the application context, created on the
 * first Create call; the lock stops concurrent first calls from building two instances.
 */
using BrineNex.Mobile.Core.CloudMessages;
using Application = Android.App.Application;

namespace BrineNex.Mobile.CloudMessages
{
	public class CloudNotificationEnrollerFactory : ICloudNotificationEnrollerFactory
	{
		public CloudNotificationEnrollerFactory()
		{
			m_context = Application.Context;
		}

		public ICloudNotificationEnroller Create()
		{
			lock (m_locker)
			{
				if (m_instance == null)
				{
					m_instance = new CloudNotificationEnroller(m_context);
				}

				return m_instance;
			}
		}

		#region Fields

		private readonly Android.Content.Context m_context;
		private CloudNotificationEnroller m_instance;
		private readonly object m_locker = new object();

		#endregion
	}
}
