/*
 * Hands out ICloudNotificationEnroller instances through Create, keeping callers apart from the
 * concrete enroller type.
 */
namespace BrineNex.Mobile.Core.CloudMessages
{
	public interface ICloudNotificationEnrollerFactory
	{
		ICloudNotificationEnroller Create();
	}
}
