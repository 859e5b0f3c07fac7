/*
 * Builds a VmcSynoptic snapshot for one gateway by reading a fixed set of menu items through a
 * proxy and writing each returned value onto the matching property. A cached synoptic from the
 * local database is returned as is unless the caller's expiration policy reports it expired.
 * Otherwise the request list is trimmed to the zones stored for the gateway and fetched. Each item
 * is mapped through the setter dictionary built in the constructor. Zone humidity and COV values
 * are then spread from one or two sensors according to the reported sensor count, and the new
 * snapshot is written back to the database.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
  public class VmcService
    : ServiceBase
    , IVmcService
  {
    /// <summary>
    /// Maps each menu item id to the action that writes its value onto a synoptic; filled once in
    /// the constructor and looked up for every item the proxy returns.
    /// </summary>
    readonly Dictionary<eMenuItemDTO, Action<MenuItemInfoDTO, VmcSynoptic>> m_dictionary;

    #region Constructors

    public VmcService()
    {
      m_dictionary = new Dictionary<eMenuItemDTO, Action<MenuItemInfoDTO, VmcSynoptic>>();
      _AddItem(eMenuItemDTO.Vmc_Zone1EnergySource, (item, synoptic) => { synoptic.Zone1EnergySource = EnumHelper<eZoneEnergySource>.Parse((int)item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Zone2EnergySource, (item, synoptic) => { synoptic.Zone2EnergySource = EnumHelper<eZoneEnergySource>.Parse((int)item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Zone3EnergySource, (item, synoptic) => { synoptic.Zone3EnergySource = EnumHelper<eZoneEnergySource>.Parse((int)item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Zone4EnergySource, (item, synoptic) => { synoptic.Zone4EnergySource = EnumHelper<eZoneEnergySource>.Parse((int)item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Zone5EnergySource, (item, synoptic) => { synoptic.Zone5EnergySource = EnumHelper<eZoneEnergySource>.Parse((int)item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Zone6EnergySource, (item, synoptic) => { synoptic.Zone6EnergySource = EnumHelper<eZoneEnergySource>.Parse((int)item.Value); });
      _AddItem(eMenuItemDTO.Vmc_TExternal, (item, synoptic) => { synoptic.ExternalAirTemp = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_TSupply, (item, synoptic) => { synoptic.EjectedAirTemp = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_TInternal, (item, synoptic) => { synoptic.InletAirTemp = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_TExhaust, (item, synoptic) => { synoptic.OutletAirTemp = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Humidity1, (item, synoptic) => { synoptic.VmcHumiditySensor1 = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_Humidity2, (item, synoptic) => { synoptic.VmcHumiditySensor2 = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_TVOC1, (item, synoptic) => { synoptic.VmcCovSensor1 = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_TVOC2, (item, synoptic) => { synoptic.VmcCovSensor2 = Convert.ToDouble(item.Value); });
      _AddItem(eMenuItemDTO.Vmc_AirPlusSensorsNumber, (item, synoptic) => { synoptic.AirPlusSensorNumber = (int)item.Value; });

      // Compares the dictionary keys with the _Items list, order ignored, so an id added to one
      // without the other fails this assertion at construction.
      Check.That<Assertion>()
        .WithId("171026145932")
        .IsTrue(_Items().OrderBy(x => x).SequenceEqual(m_dictionary.Keys.OrderBy(x => x)));
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so registering the same id twice fails in the
    /// constructor.
    /// </summary>
    private void _AddItem(eMenuItemDTO item, Action<MenuItemInfoDTO, VmcSynoptic> action)
    {
      m_dictionary.Add(item, action);
    }

    /// <summary>
    /// The full request list that GetSynopticData starts from before dropping zone energy items for
    /// zones the gateway lacks.
    /// </summary>
    private static IEnumerable<eMenuItemDTO> _Items()
    {
      yield return eMenuItemDTO.Vmc_Zone1EnergySource;
      yield return eMenuItemDTO.Vmc_Zone2EnergySource;
      yield return eMenuItemDTO.Vmc_Zone3EnergySource;
      yield return eMenuItemDTO.Vmc_Zone4EnergySource;
      yield return eMenuItemDTO.Vmc_Zone5EnergySource;
      yield return eMenuItemDTO.Vmc_Zone6EnergySource;
      yield return eMenuItemDTO.Vmc_TExternal;
      yield return eMenuItemDTO.Vmc_TSupply;
      yield return eMenuItemDTO.Vmc_TInternal;
      yield return eMenuItemDTO.Vmc_TExhaust;
      yield return eMenuItemDTO.Vmc_AirPlusSensorsNumber;
      yield return eMenuItemDTO.Vmc_Humidity1;
      yield return eMenuItemDTO.Vmc_Humidity2;
      yield return eMenuItemDTO.Vmc_TVOC1;
      yield return eMenuItemDTO.Vmc_TVOC2;
    }

    #endregion Constructors

    #region Query
    /// <summary>
    /// Proxy used to fetch the menu item values; its instance is read through `_` at call time.
    /// </summary>
    public readonly Injectable<IMenuItemProxy> MenuItemProxy = new Injectable<IMenuItemProxy>();

    public async Task<IResultInfo<VmcSynoptic>> GetSynopticData(
      AuthToken authToken, string gatewayId
      , ICacheExpirationPolicy policy, CancellationToken cancellationToken
      )
    {
      Check.That<PreCondition>()
        .WithId("171026124752").IsNotNull(authToken)
        .WithId("171026124758").IsTrue(authToken.Authenticated)
        .WithId("171026124801").IsNotNullOrEmpty(gatewayId)
        .WithId("171026150748").IsNotNull(policy);

      // The stored snapshot is handed back when the policy does not report it expired; only then
      // does a network fetch happen.
      var entity = Database._.VmcSynoptics.TryGet(gatewayId);
      if (policy.IsExpired(entity) == false)
        return ResultInfo.Success(entity);

      // For example, a gateway with stored zones 1 and 3 loses the Zone2, Zone4, Zone5 and Zone6
      // energy source items, leaving 11 of the 15 ids to request.
      var set = Enumerable.ToHashSet(Database._.Zones.Where(gatewayId).Select(x => x.ZoneNumber));
      var items = _Items().ToList();
      items.RemoveWhere(x => x == eMenuItemDTO.Vmc_Zone1EnergySource && !set.Contains(1));
      items.RemoveWhere(x => x == eMenuItemDTO.Vmc_Zone2EnergySource && !set.Contains(2));
      items.RemoveWhere(x => x == eMenuItemDTO.Vmc_Zone3EnergySource && !set.Contains(3));
      items.RemoveWhere(x => x == eMenuItemDTO.Vmc_Zone4EnergySource && !set.Contains(4));
      items.RemoveWhere(x => x == eMenuItemDTO.Vmc_Zone5EnergySource && !set.Contains(5));
      items.RemoveWhere(x => x == eMenuItemDTO.Vmc_Zone6EnergySource && !set.Contains(6));

      var result = await MenuItemProxy._.Get(
        authToken, gatewayId, items
        , AppEnvirorment._.SystemCulture, cancellationToken);
      // On failure nothing is cached and the earlier entity is not returned, even if one existed.
      if (result.Success == false)
        return ResultInfo.Failure<VmcSynoptic>();

      // A fresh entity is used, so properties whose items were not requested or returned keep
      // their defaults.
      entity = new VmcSynoptic()
      {
        GatewayId = gatewayId,
      };

      // The indexer throws KeyNotFoundException if the proxy returns an id that has no registered
      // setter.
      foreach (var item in result.Result)
        m_dictionary[item.Id](item, entity);

      // With one sensor, all six zones take the readings of sensor 1.
      if (entity.AirPlusSensorNumber == 1)
      {
        entity.Zone1Cov = entity.VmcCovSensor1;
        entity.Zone2Cov = entity.VmcCovSensor1;
        entity.Zone3Cov = entity.VmcCovSensor1;
        entity.Zone4Cov = entity.VmcCovSensor1;
        entity.Zone5Cov = entity.VmcCovSensor1;
        entity.Zone6Cov = entity.VmcCovSensor1;

        entity.Zone1Humidity = entity.VmcHumiditySensor1;
        entity.Zone2Humidity = entity.VmcHumiditySensor1;
        entity.Zone3Humidity = entity.VmcHumiditySensor1;
        entity.Zone4Humidity = entity.VmcHumiditySensor1;
        entity.Zone5Humidity = entity.VmcHumiditySensor1;
        entity.Zone6Humidity = entity.VmcHumiditySensor1;
      }

      // With two or more sensors, zone 2 takes sensor 1 when it is a VMC zone, and sensor 2 goes
      // to zone 1 if that is a VMC zone, otherwise to zone 3 if that one is; other zones keep
      // their defaults.
      if (entity.AirPlusSensorNumber > 1)
      {
        if (VmcHelper.IsVmcZone(entity.Zone2EnergySource) == true)
        {
          entity.Zone2Cov = entity.VmcCovSensor1;
          entity.Zone2Humidity = entity.VmcHumiditySensor1;
        }

        if (VmcHelper.IsVmcZone(entity.Zone1EnergySource) == true)
        {
          entity.Zone1Cov = entity.VmcCovSensor2;
          entity.Zone1Humidity = entity.VmcHumiditySensor2;
        }
        else if (VmcHelper.IsVmcZone(entity.Zone3EnergySource) == true)
        {
          entity.Zone3Cov = entity.VmcCovSensor2;
          entity.Zone3Humidity = entity.VmcHumiditySensor2;
        }
      }

      // Stores the fresh snapshot so later calls can be answered from the cache while the policy
      // allows.
      Database._.VmcSynoptics.AddOrUpdate(entity);

      return ResultInfo.Success(entity);
    }
    #endregion Query


  }
}
