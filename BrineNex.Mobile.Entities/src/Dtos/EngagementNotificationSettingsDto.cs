/*
 * Carries one nullable flag for engagement notifications sent by push.
 */
namespace BrineNex.Mobile.Entities.Dtos
{
	public class EngagementNotificationSettingsDto
	{
		public bool? notifyEngagementByPush { get; set; }
	}
}
