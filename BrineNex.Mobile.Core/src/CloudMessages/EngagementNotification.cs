/*
 * Plain data holder for an engagement notification, with four settable string properties and no
 * checks.
 */
namespace BrineNex.Mobile.Core.CloudMessages
{
	public class EngagementNotification
	{
		public string CampaignId { get; set; }

		public string ClientId { get; set; }

		public string Landing { get; set; }

		public string UrlWebView { get; set; }
	}
}
