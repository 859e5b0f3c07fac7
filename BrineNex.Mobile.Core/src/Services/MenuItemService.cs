/*
 * Reads and writes a plant's advanced heat pump, ventilation (VMC) and hybrid settings, which are
 * stored locally as menu item records, and refreshes those records from a remote proxy.
 * _AdvSettingsMenuItemsFor chooses the menu items that apply from the plant's stored features, and
 * _AdvSettingsMenuItemInfos loads the matching records. SynchronizeAdvSettings fetches fresh
 * values only when the cache policy reports the stored ones as expired, and writes them in one
 * transaction. The Get methods turn records into settings objects, and the Set methods write
 * settings values back into the same records. Database, proxy, mapper and environment are all
 * reached through injected fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class MenuItemService
      : ServiceBase
      , IMenuItemService
    {
        /// <summary>
        /// Injected proxy used only by SynchronizeAdvSettings to fetch menu item values from the
        /// server.
        /// </summary>
        public readonly Injectable<IMenuItemProxy> MenuItemProxy = new Injectable<IMenuItemProxy>();

        public async Task<IResultInfo<Null>> SynchronizeAdvSettings( AuthToken authToken
                                                                   , Plant plant
                                                                   , ICacheExpirationPolicy policy
                                                                   , CancellationToken cancellationToken
                                                                   , AsyncOperationBase requestingOperation)
        {
            Check.That<PreCondition>()
                 .WithId("181130090023").IsNotNull( authToken)
                 .WithId("181130090033").IsNotNull( plant)
                 .WithId("181130090042").IsNotNull( policy);

            var features = Database._.PlantFeatures.Get( plant.GatewayId);
            // This is a lazy sequence, so each later use (IsEmpty, the record lookup, the DTO
            // mapping) re-runs _AdvSettingsMenuItemsFor, including its feature read.
            var menuItemsToSync = _AdvSettingsMenuItemsFor( plant).Select( x => x.ToEvo2( features.IsEvo2));

            // A plant with none of the VMC, heat pump or hybrid features has nothing to sync, so
            // it succeeds without calling the proxy.
            if( menuItemsToSync.IsEmpty())
                return ResultInfo.Success();

            var menuItemInfos = Database._.MenuItemInfos.Where( plant.GatewayId, menuItemsToSync);

            // The policy judges freshness from the stored records; while they are not expired, the
            // remote call is skipped and the result is still success.
            if( !policy.IsExpired( menuItemInfos))
                return ResultInfo.Success();

            var menuItemsToSyncDTO = menuItemsToSync.Select( x => x.Map().To<eMenuItemDTO>( false));

            // The system culture goes with the request, and stored records are later stamped with
            // the matching culture name.
            var proxyResult = await MenuItemProxy._.Get( authToken
                                                       , plant.GatewayId
                                                       , menuItemsToSyncDTO
                                                       , AppEnvirorment._.SystemCulture
                                                       , cancellationToken);

            // A failed call or a null result returns failure before the transaction opens, so
            // stored records stay as they were.
            if( !proxyResult.Success || proxyResult.Result == null)
                return ResultInfo.Failure();

            // All records from one response are written inside a single transaction that is
            // committed after the loop.
            using( var tx = Database._.BeginTransaction())
            {
                foreach( var menuItemInfoDTO in proxyResult.Result)
                {
                    // Each DTO is mapped onto a new record and then stamped with this plant's
                    // gateway, measurement system and culture, which the response does not supply.
                    var newMenuItemInfo = CoreObjMapper._.Map( menuItemInfoDTO
                                                             , new MenuItemInfo());

                    newMenuItemInfo.GatewayId = plant.GatewayId;
                    newMenuItemInfo.MeasurementSystem = plant.MeasurementSystem;
                    newMenuItemInfo.Culture = AppEnvirorment._.SystemCultureName;

                    // Records are written only while the requesting operation reports no
                    // cancellation; later ones are skipped, but the transaction still commits
                    // whatever was already added.
                    if( AsyncOperationHelper.CancelNotRequested( requestingOperation))
                        Database._.MenuItemInfos
                                  .AddOrUpdate( newMenuItemInfo);
                }

                tx.Commit();
            }

            return ResultInfo.Success();
        }

        /// <summary>
        /// Returns VmcAdvSettings when the plant has VMC and HpAdvSettings otherwise, filled from
        /// the stored records. A flag is true for any nonzero value, so a stored 2 reads as true.
        /// </summary>
        public HpAdvSettings GetHpAdvSettings(Plant plant)
        {
            Check.That<PreCondition>()
                 .WithId("181129175322").IsNotNull( plant);

            var features = Database._.PlantFeatures.Get( plant.GatewayId);
            var result = features.HasVmc
                       ? new VmcAdvSettings()
                       : new HpAdvSettings();

            // For a plain HpAdvSettings this cast yields null, and the VMC cases below leave
            // nothing set.
            var vmcAdvSettings = result as VmcAdvSettings;
            var menuItemInfos = _AdvSettingsMenuItemInfos( plant);

            // Settings without a stored record keep their constructor defaults, and records for
            // other menu items fall through the switch.
            foreach( var itemInfo in menuItemInfos)
                switch( itemInfo.MenuItem)
                {
                    case eMenuItem.HpSystemBoostDhw:
                        result.HeatingPumpBoostDhw = itemInfo.Value != 0;
                        break;

                    case eMenuItem.HpSystemQuiet:
                        result.HeatingPumpQuiet = itemInfo.Value != 0;
                        break;

                    case eMenuItem.VmcImmediateBoost:
                        if( vmcAdvSettings != null)
                            vmcAdvSettings.IsBoostVmcOn = itemInfo.Value != 0;
                        break;

                    case eMenuItem.VmcBoostMode:
                        if( vmcAdvSettings != null)
                            vmcAdvSettings.VmcBoostMode = itemInfo.Value != 0;
                        break;
                }

            return result;
        }

        /// <summary>
        /// Builds hybrid settings from the stored records. The plain and Evo2 menu item variants
        /// both feed the same property.
        /// </summary>
        public HybridAdvSettings GetHybridAdvSettings(Plant plant)
        {
            Check.That<PreCondition>()
                 .WithId("181129164007").IsNotNull( plant);

            var result = new HybridAdvSettings();
            var menuItemInfos = _AdvSettingsMenuItemInfos( plant);

            foreach( var itemInfo in menuItemInfos)
                switch (itemInfo.MenuItem)
                {
                    case eMenuItem.HybridSystemTankChargeMode:
                    case eMenuItem.HybridSystemTankChargeModeEvo2:
                        // The stored decimal value becomes the current enum value and each option
                        // key becomes an allowed value; for example, a value of 1 selects the
                        // member whose underlying value is 1.
                        result.HybridTankChargeMode
                            = new OptionVariable<eHybridTankChargeMode> ( (eHybridTankChargeMode)itemInfo.Value
                                                                        , itemInfo.Options.Select( x => (eHybridTankChargeMode)x.Key));

                        break;

                    case eMenuItem.HybridSystemHybridMode:
                        result.HybridMode
                            = new OptionVariable<eHybridMode> ( (eHybridMode)itemInfo.Value
                                                              , itemInfo.Options.Select( x => (eHybridMode)x.Key));

                        break;

                    case eMenuItem.HybridSystemQuiet:
                    case eMenuItem.HybridSystemQuietEvo2:
                        result.HybridQuiet = itemInfo.Value != 0;
                        break;
                }

            return result;
        }

        /// <summary>
        /// Writes heat pump and VMC values into the plant's existing records and saves each one.
        /// Items with no stored record are not created here.
        /// </summary>
        public void SetHpAdvSettings( string gatewayId, HpAdvSettings settings)
        {
            Check.That<PreCondition>()
                 .WithId("181129175059").IsNotNullOrEmpty( gatewayId)
                 .WithId("181129175037").IsNotNull       ( settings);
 
            var plant = Database._.Plants.Get( gatewayId);
            var menuItemInfos = _AdvSettingsMenuItemInfos( plant);
            // The VMC values are written only when the caller passes a VmcAdvSettings.
            var vmcAdvSettings = settings as VmcAdvSettings;

            foreach( var itemInfo in menuItemInfos)
            {
                switch( itemInfo.MenuItem)
                {
                    case eMenuItem.HpSystemBoostDhw:
                        // Booleans are stored as 1 or 0, which the Get methods read back through
                        // the nonzero test.
                        itemInfo.Value = settings.HeatingPumpBoostDhw ? 1 : 0;
                        break;

                    case eMenuItem.HpSystemQuiet:
                        itemInfo.Value = settings.HeatingPumpQuiet ? 1 : 0;
                        break;

                    case eMenuItem.VmcBoostMode:
                        if( vmcAdvSettings != null)
                            itemInfo.Value = vmcAdvSettings.VmcBoostMode ? 1 : 0;
                        break;

                    case eMenuItem.VmcImmediateBoost:
                        if( vmcAdvSettings != null)
                            itemInfo.Value = vmcAdvSettings.IsBoostVmcOn ? 1 : 0;
                        break;
                }

                // Every loaded record is re-stamped with the current culture and saved, including
                // records that no case changed.
                itemInfo.Culture = AppEnvirorment._.SystemCultureName;
                Database._.MenuItemInfos.AddOrUpdate( itemInfo);
            }
        }

        /// <summary>
        /// Mirrors SetHpAdvSettings for hybrid settings. HybridTankChargeMode and HybridMode are
        /// dereferenced, so they must be set whenever the plant has those records.
        /// </summary>
        public void SetHybridAdvSettings( string gatewayId, HybridAdvSettings settings)
        {
            Check.That<PreCondition>()
                 .WithId("181129175255").IsNotNullOrEmpty( gatewayId)
                 .WithId("181129175306").IsNotNull       ( settings);

            var plant = Database._.Plants.Get( gatewayId);
            var menuItemInfos = _AdvSettingsMenuItemInfos(plant);

            foreach( var itemInfo in menuItemInfos)
            {
                switch( itemInfo.MenuItem)
                {
                    case eMenuItem.HybridSystemTankChargeMode:
                    case eMenuItem.HybridSystemTankChargeModeEvo2:
                        // The enum value is stored as its underlying number cast to decimal.
                        itemInfo.Value = (decimal)settings.HybridTankChargeMode.Value;
                        break;
                      
                    case eMenuItem.HybridSystemHybridMode:
                        itemInfo.Value = (decimal)settings.HybridMode.Value;
                        break;
                      
                    case eMenuItem.HybridSystemQuiet:
                    case eMenuItem.HybridSystemQuietEvo2:
                        itemInfo.Value = settings.HybridQuiet ? 1 : 0;
                        break;
                }

                itemInfo.Culture = AppEnvirorment._.SystemCultureName;
                Database._.MenuItemInfos.AddOrUpdate( itemInfo);
            }
        }

        /// <summary>
        /// Yields the applicable menu items in order: the VMC pair, the heat pump pair, then the
        /// hybrid trio. A plant with several features gets every matching group. Because this is an
        /// iterator, the precondition and feature read run only when the sequence is enumerated.
        /// </summary>
        private IEnumerable<eMenuItem> _AdvSettingsMenuItemsFor( Plant plant)
        {
            Check.That<PreCondition>()
                 .WithId("181129163225").IsNotNull( plant);

            var features = Database._.PlantFeatures.Get( plant.GatewayId);

            if( features.HasVmc)
            {
                yield return eMenuItem.VmcBoostMode;
                yield return eMenuItem.VmcImmediateBoost;
            }

            if( features.IsHpSystem)
            {
                yield return eMenuItem.HpSystemBoostDhw;
                yield return eMenuItem.HpSystemQuiet;
            }

            if( features.IsHybridSystem)
            {
                // On Evo2 plants, ToEvo2 turns the hybrid items into their Evo2 variants.
                yield return eMenuItem.HybridSystemTankChargeMode.ToEvo2( features.IsEvo2);
                yield return eMenuItem.HybridSystemHybridMode.ToEvo2( features.IsEvo2);
                yield return eMenuItem.HybridSystemQuiet.ToEvo2( features.IsEvo2);
            }
        }

        /// <summary>
        /// Loads the stored records for this plant's gateway that match the applicable menu items.
        /// </summary>
        private IEnumerable< MenuItemInfo> _AdvSettingsMenuItemInfos( Plant plant)
        {
            return Database._.MenuItemInfos.Where( plant.GatewayId
                                                 , _AdvSettingsMenuItemsFor( plant));
        }
    }
}
