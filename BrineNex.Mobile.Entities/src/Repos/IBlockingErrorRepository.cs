/*
 * A repository of BlockingError entities that can also list the errors stored for one gateway id.
 */
using System.Collections.Generic;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Entities.Repos
{
	public interface IBlockingErrorRepository
		: IRepository<BlockingError>
	{
		IList<BlockingError> Where(string gatewayId);
	}
}
