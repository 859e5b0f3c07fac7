/*
 * Lists a plant's energy account rows by gateway id, either for all periods or for a single
 * eEnergyAccountPeriod.
 */
using SQLite.Repos;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface IEnergyAccountRepository : IRepository<EnergyAccount>
    {
        IList<EnergyAccount> Where(string gatewayId, eEnergyAccountPeriod period);
        IList<EnergyAccount> Where(string gatewayId);
    }
}
