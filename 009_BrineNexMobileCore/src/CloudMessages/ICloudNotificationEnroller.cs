using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.CloudMessages
{
	public interface ICloudNotificationEnroller
	{
		Task<IResultInfo<Null>> Enroll();
	}
}
