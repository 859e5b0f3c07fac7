using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Repository for the <c>VmcSynoptic</c> table.
    /// </summary>
    public interface IVmcSynopticRepository : IRepository<VmcSynoptic>
    {
        /// <summary>Retrieves the <c>VmcSynoptic</c> object relative to <paramref name="gatewayId"/>.</summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <returns>
        /// A valid <c>VmcSynoptic</c> object if relative to a plant whose temperature is ventilation-control-capable,
        /// an invalid <c>VmcSynoptic</c> object otherwise.</returns>
        VmcSynoptic TryGet(string gatewayId);

        /// <summary>Retrieves the <c>VmcSynoptic</c> object relative to <paramref name="gatewayId"/>.</summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <returns>The <c>VmcSynoptic</c> object relative to <paramref name="gatewayId"/>.</returns>
        VmcSynoptic Get(string gatewayId);
    }
}
