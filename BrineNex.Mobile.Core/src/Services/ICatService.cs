/*
 * Reads CAT profiles either for the whole account, with just the token, or for one gateway.
 * SetTelemanagement changes a gateway's readOnly setting. Unlike most reads in these services,
 * none of these calls takes a cache policy.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface ICatService
	{
		Task<IResultInfo<IList<CatProfile>>> GetMyProfiles(AuthToken authToken, CancellationToken cancellationToken);

		Task<IResultInfo<CatProfile>> GetProfile(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetTelemanagement(AuthToken authToken, string gatewayId, bool readOnly, CancellationToken cancellationToken);
	}
}
