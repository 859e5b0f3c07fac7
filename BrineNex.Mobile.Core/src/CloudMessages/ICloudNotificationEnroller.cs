using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.CloudMessages
{
	public interface ICloudNotificationEnroller
	{
		Task<IResultInfo<Null>> Enroll();

		/// <summary>
		/// True when the push token has to be sent again.
		/// </summary>
		bool RenewalToken();
	}
}
