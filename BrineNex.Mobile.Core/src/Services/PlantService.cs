/*
 * Keeps the local database in step with the server for a user's plants, identified by gateway id.
 * Read methods such as Features, GetConsumptionsSettings and RemoteControl return the stored
 * record while the caller's cache policy says it is not expired. Otherwise they fetch, map and
 * store a fresh copy. The setters send the change through a remote proxy first and touch the
 * stored entity only when the reply reports Success, so a failed call leaves local data as it was.
 * MyPlants, Features and GetMostRecentActions write several rows in one database transaction
 * committed at the end, and Features uses the private helpers to reconcile zones, zone data and
 * holidays with the server's zone list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Messaging;
using UtilsLite.Collections;


using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Entities.Cryptography;

using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;

using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;


namespace BrineNex.Mobile.Core.Services
{
  /// <summary>
  /// Holds no state of its own besides the Injectable dependency slots, which are resolved through
  /// Get() at each use, so every method works only from its arguments, the database and the
  /// proxies.
  /// </summary>
  public class PlantService : ServiceBase, IPlantService
  {
    #region Public properties

    /// <summary>
    /// Receives a PlantNotExists event when the plant the caller is showing is no longer in the
    /// server's list.
    /// </summary>
    public readonly Injectable<IMessageQueue<GwCommunicationErrorEvent>>
      MessageQueue = new Injectable<IMessageQueue<GwCommunicationErrorEvent>>();
    /// <summary>
    /// Used only to encrypt the signed-in user name that MyPlants stores as each plant's Owner.
    /// </summary>
    public readonly Injectable<ICryptoProvider>
      CryptoProvider = new Injectable<ICryptoProvider>();

    /// <summary>
    /// Remote proxies: every call goes to the server, and the Success flag of its result decides
    /// whether any local repository is written.
    /// </summary>
    public readonly Injectable<IPlantProxy>
      PlantProxy = new Injectable<IPlantProxy>();
    public readonly Injectable<IPlantDataProxy>
      PlantDataProxy = new Injectable<IPlantDataProxy>();
    public readonly Injectable<IActionProxy>
      ActionProxy = new Injectable<IActionProxy>();
    public readonly Injectable<IRemoteControlProxy>
      RemoteControlProxy = new Injectable<IRemoteControlProxy>();

    /// <summary>
    /// Used only by the remote-control accept and reject methods, to sign in again with a
    /// remembered login when the given token is not authenticated.
    /// </summary>
    public readonly Injectable<IAuthService>
      AuthService = new Injectable<IAuthService>();
    public readonly Injectable<IMenuItemService>
      MenuItemService = new Injectable<IMenuItemService>();
    /// <summary>
    /// Does the actual home-data loading that GetHomeData delegates to.
    /// </summary>
    public readonly Injectable<IDataItemService>
      DataItemService = new Injectable<IDataItemService>();

    #endregion


    #region Internal properties

    /// <summary>
    /// Resolves the mapper on every access; some methods call CoreObjMapper.Get() directly instead,
    /// which reaches the same source.
    /// </summary>
    internal ICoreObjMapper ObjMapper
      { get { return CoreObjMapper.Get(); } }

    #endregion


    #region Public methods

    /// <summary>
    /// Replaces the stored plant list with the server's list and returns the mapped plants; the
    /// current plant and the geofencing preferences are reconciled against that list in the same
    /// transaction.
    /// </summary>
    public async Task<IResultInfo<IList<Plant>>> MyPlants(AuthToken authToken, Plant currentPlant, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("710201000803").IsNotNull(authToken)
                                .WithId("710201000804").IsTrue(authToken.Authenticated);

      // On failure nothing local is touched and the proxy's failure reason is passed on.
      var result = await PlantProxy.Get().AllMy(authToken, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure<IList<Plant>>(result.FailureReason());

      // Materializing matters because the plants are enumerated several times below and get Owner
      // set; a lazy query would map new Plant objects on each pass, and the returned list would
      // lack the owner.
      var plants = result.Result.Select(p => ObjMapper.Map(p, new Plant())).ToArray(); // Loads it eagerly

      using (Database.Get().BeginTransaction())
      {
        using (PerfEvents.AddScope("MyPlants.Database.Transaction"))
        {
          using (PerfEvents.AddScope("Plants.RemoveAll"))
            Database.Get().Plants.RemoveAll();

          // True when the current plant's gateway is in the server reply; with a null currentPlant
          // the branch below is skipped by its own null test.
          var zeroPlantsInResult = plants.Any(x => x.GatewayId == currentPlant?.GatewayId);

          // Encrypted once and shared by all plants rather than once per loop pass.
          var encryptdUserName = CryptoProviderHelper.EncryptText(CryptoProvider.Get(), authToken.UserName);
          foreach (var plant in plants)
          {
            plant.Owner = encryptdUserName;
            Database.Get().Plants.AddOrUpdate(plant);
          }

          // Example: currentPlant A, server returns B and C, so A is not found; A is stored again
          // with owner "__NOBODY__" and an event for A is queued.
          if (currentPlant != null && !zeroPlantsInResult)
          {
            currentPlant.Owner = "__NOBODY__";
            Database.Get().Plants.AddOrUpdate(currentPlant);

            // TryEnqueue's result is ignored, so a full or refused queue does not stop the
            // refresh.
            MessageQueue.Get().TryEnqueue(new GwCommunicationErrorEvent(Clock.Get().UtcNow, GetType().GetSimpleName(), currentPlant.GatewayId,
                                                                        GwCommunicationErrorEvent.eError.PlantNotExists));
          }

          var preference = Database.Get().Preferences.GetDefault();
          var gatewayIds = plants.Select(y => y.GatewayId);
          // ToList takes a snapshot because the loop removes items from PlantsWithGeofencing,
          // which would otherwise be changed while it is being enumerated.
          foreach (string gatewayId in preference.PlantsWithGeofencing.Where(x => !gatewayIds.Contains(x)).ToList())
          {
            // Example: PlantsWithGeofencing holds A and B, server returns only B; A is removed,
            // the preference row is saved, and an Out geofence is recorded for A.
            if (preference.PlantsWithGeofencing.Remove(gatewayId))
            {
              Database.Get().Preferences.AddOrUpdate(preference);

              // NOTE Empty feature info => no geofence => trigger exit event
              Database.Get().Geofences.AddOrUpdate(new Geofence
                {
                  GatewayId = gatewayId,
                  Timestamp = Clock.Get().UtcNow.AddSeconds(1),
                  Event = eGeofenceEvent.Out
                });
            }
          }
        }

        // Commit entire transaction
        Database.Get().CurrentTransaction.Commit();

        // Returns the same objects that were stored, with Owner already set to the encrypted name.
        return ResultInfo.Success(plants);
      }
    }

    /// <summary>
    /// Does the same refresh as MyPlants, but returns a flag instead of the plant list.
    /// </summary>
    public async Task<IResultInfo<bool>> MyPlantsWithErrorCode(AuthToken authToken, Plant currentPlant, CancellationToken cancellationToken)
    {
      // Stays true unless the current plant is missing from the server reply; a failed server call
      // returns a failure, not false.
      var operationResult = true;
      Check.That<PreCondition>().WithId("710201000803").IsNotNull(authToken)
                                .WithId("710201000804").IsTrue(authToken.Authenticated);

      var result = await PlantProxy.Get().AllMy(authToken, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure<bool>(result.FailureReason());

      var plants = result.Result.Select(p => ObjMapper.Map(p, new Plant())).ToArray(); // Loads it eagerly

      using (Database.Get().BeginTransaction())
      {
        using (PerfEvents.AddScope("MyPlants.Database.Transaction"))
        {
          using (PerfEvents.AddScope("Plants.RemoveAll"))
            Database.Get().Plants.RemoveAll();

          var zeroPlantsInResult = plants.Any(x => x.GatewayId == currentPlant?.GatewayId);

          var encryptdUserName = CryptoProviderHelper.EncryptText(CryptoProvider.Get(), authToken.UserName);
          foreach (var plant in plants)
          {
            plant.Owner = encryptdUserName;
            Database.Get().Plants.AddOrUpdate(plant);
          }

          if (currentPlant != null && !zeroPlantsInResult)
          {
            // False tells the caller that the plant it was showing no longer exists on the server,
            // while the refresh itself still commits.
            operationResult = false;
            currentPlant.Owner = "__NOBODY__";
            Database.Get().Plants.AddOrUpdate(currentPlant);

            MessageQueue.Get().TryEnqueue(new GwCommunicationErrorEvent(Clock.Get().UtcNow, GetType().GetSimpleName(), currentPlant.GatewayId,
                                                                        GwCommunicationErrorEvent.eError.PlantNotExists));
          }

          var preference = Database.Get().Preferences.GetDefault();
          var gatewayIds = plants.Select(y => y.GatewayId);
          foreach (string gatewayId in preference.PlantsWithGeofencing.Where(x => !gatewayIds.Contains(x)).ToList())
          {
            if (preference.PlantsWithGeofencing.Remove(gatewayId))
            {
              Database.Get().Preferences.AddOrUpdate(preference);

              // NOTE Empty feature info => no geofence => trigger exit event
              Database.Get().Geofences.AddOrUpdate(new Geofence
                {
                  GatewayId = gatewayId,
                  Timestamp = Clock.Get().UtcNow.AddSeconds(1),
                  Event = eGeofenceEvent.Out
                });
            }
          }
        }

        // Commit entire transaction
        Database.Get().CurrentTransaction.Commit();

        return ResultInfo.Success(operationResult);
      }
    }

    /// <summary>
    /// Returns the stored features only when the policy accepts them and at least one zone is
    /// stored for the gateway; otherwise it reloads from the server and rebuilds features and zone
    /// tables together.
    /// </summary>
    public async Task<IResultInfo<PlantFeatures>> Features(AuthToken authToken, string gatewayId, bool eagerMode, ICacheExpirationPolicy policy,
                                                           CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("191001120505").IsNotNull(authToken)
                                .WithId("191001120508").IsTrue(authToken.Authenticated)
                                .WithId("191001122805").IsNotNull(policy)
                                .WithId("191001120527").IsNotNullOrEmpty(gatewayId, true);

      // a) Try DB
      var features = Database.Get().PlantFeatures.TryGet(gatewayId);
      // Both conditions are needed: fresh features with no stored zones still force a server round
      // trip, so the zone repositories get filled.
      if (!policy.IsExpired(features) && Database.Get().Zones.Where(gatewayId).Any())
        return ResultInfo.Success(features);


      // b) Fallback to server
      var result = await PlantProxy.Get().Features(authToken, gatewayId, eagerMode, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure<PlantFeatures>(result.FailureReason());

      var featuresDTO = result.Result;

      using (Database.Get().BeginTransaction())
      {
        // GatewayId is set from the argument after mapping, so the record is stored under the
        // requested id.
        features = CoreObjMapper.Get().Map(featuresDTO, new PlantFeatures());
        features.GatewayId = gatewayId;

        Database.Get().PlantFeatures.AddOrUpdate(features);
        // All three helpers read the same DTO zone list and run inside this transaction, so
        // features and zone-related tables are committed together.
        _UpdateZoneRepository(gatewayId, featuresDTO);
        _UpdateZoneDataRepository(gatewayId, featuresDTO);
        _UpdateBsbHolidayRepository(gatewayId, featuresDTO);

        // Commit entire transaction
        Database.Get().CurrentTransaction.Commit();

        return ResultInfo.Success(features);
      }
    }


    public bool IsMeteringSupported(string gatewayId)
    {
      Check.That<PreCondition>().WithId("191129100545").IsNotNullOrEmpty(gatewayId);
      // Reads only the local database and never calls the server, so the answer reflects whatever
      // Features last stored for this gateway.
      return Database.Get().PlantFeatures.GetOrDefault(gatewayId).HasMetering;
    }


    public async Task<IResultInfo<Null>> GetHomeData(AuthToken authToken, string gatewayId, int? zoneNum, ICacheExpirationPolicy policy,
                                                     bool isFirstRoundTrip, AsyncOperationBase requestingOperation, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("710201000805").IsNotNull(authToken)
                                .WithId("710201000806").IsTrue(authToken.Authenticated)
                                .WithId("710201000807").IsNotNullOrEmpty(gatewayId)
                                .WithId("160414152152").IsNotNull(policy);

      // With no zone number, loading is left to the first-zone variant.
      if (!zoneNum.HasValue)
        return (await DataItemService.Get().GetFirstZoneHomeItems(authToken, gatewayId, policy, isFirstRoundTrip, requestingOperation, cancellationToken)).ToNullResult();

      return (await DataItemService.Get().GetHomeItems(authToken, gatewayId, zones =>
        {
          // -1 selects no zones at all; any other number keeps only the zone with that ZoneNumber,
          // e.g. zoneNum 2 keeps zone 2 only.
          if (zoneNum == -1)
            return EmptyList<Zone>.Instance;
          return zones.Where(z => z.ZoneNumber == zoneNum.Value);
        }, policy, isFirstRoundTrip, requestingOperation, cancellationToken)).ToNullResult();
    }


    public async Task<IResultInfo<Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("710201000820").IsNotNull(authToken);
      Check.That<PreCondition>().WithId("710201000821").IsTrue(authToken.Authenticated);
      Check.That<PreCondition>().WithId("710201000822").IsNotNullOrEmpty(gatewayId);

      // The server rename comes first; the stored plant is renamed only after it succeeds.
      var result = await PlantProxy.Get().RenamePlant(authToken, gatewayId, plantName, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      // Get is used rather than TryGet, so the plant is expected to be stored already, normally by
      // MyPlants.
      var plant = Database.Get().Plants.Get(gatewayId);
      plant.Name = plantName;
      Database.Get().Plants.AddOrUpdate(plant);

      return ResultInfo.Success();
    }


    /// <summary>
    /// Replaces this gateway's stored action history with the server's most recent entries and
    /// returns them.
    /// </summary>
    public async Task<IResultInfo<IList<ActionHistoryItem>>> GetMostRecentActions(AuthToken authToken, string gatewayId, int? zoneNumber,
                                                                                  int take, CancellationToken cancellationToken)
    {
      var result = await ActionProxy.Get().GetMostRecent(authToken, gatewayId, zoneNumber, take, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure<IList<ActionHistoryItem>>();


      using (Database.Get().BeginTransaction())
      {
        // Every stored entry for the gateway is removed before the new ones are added, so the
        // table mirrors the latest server reply exactly.
        Database.Get().ActionHistory.RemoveWhere(x => x.GatewayId == gatewayId);

        // take is only the starting capacity; the list holds however many items the server
        // returned.
        var historyItems = new List<ActionHistoryItem>(take);
        foreach (var dto in result.Result)
        {
          // Each DTO kind is converted to the local enum through EnumMapper; the gateway id comes
          // from the argument, not from the DTO.
          var historyItem = new ActionHistoryItem
            {
              GatewayId = gatewayId,
              ZoneNumber = dto.Zone,
              UtcTimestamp = dto.UtcTimestamp,
              ActionKind = EnumMapper.Map<eActionKindDTO>(dto.Kind).To<eActionKind>()
            };
          historyItems.Add(historyItem);
        }
        // Inserted only after the whole list is built, still inside the transaction committed
        // next.
        historyItems.Each(x => Database.Get().ActionHistory.AddOrUpdate(x));

        // Commit entire transaction
        Database.Get().CurrentTransaction.Commit();

        return ResultInfo.Success(historyItems);
      }
    }


    public async Task<IResultInfo<Null>> SetConsumptionsSettings(AuthToken authToken, string gatewayId, ConsumptionsSettingsDTO consumptionsSettings, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("180206120210").IsNotNull(authToken)
        .WithId("180206120219").IsTrue(authToken.Authenticated)
        .WithId("180206120227").IsNotNullOrEmpty(gatewayId)
        .WithId("180206120301").IsNotNull(consumptionsSettings);

      // The DTO is sent as given; the local copy below is built only after the server accepted it.
      var result = await PlantProxy.Get().SetConsumptionsSettings(authToken, gatewayId, consumptionsSettings, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      // Converts each DTO enum to its local type, overwriting any stored settings for the gateway.
      Database.Get().ConsumptionSettings.AddOrUpdate(new ConsumptionSettings
                                                        {
                                                          GatewayId          = gatewayId,
                                                          Currency           = EnumMapper.Map(consumptionsSettings.Currency).To<eCurrency>(),
                                                          GasCost            = consumptionsSettings.GasCost,
                                                          ElectricityCost    = consumptionsSettings.ElectricityCost,
                                                          GasType            = EnumMapper.Map(consumptionsSettings.GasType).To<eGasType>(),
                                                          GasEnergyUnit      = EnumMapper.Map(consumptionsSettings.GasEnergyUnit).To<BrineNex.Common.UnitOfMeasures.eGasEnergyUnit>()
                                                        });

      return ResultInfo.Success();
    }

    public async Task<IResultInfo<ConsumptionSettings>> GetConsumptionsSettings(AuthToken authToken, string gatewayId, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("191129143156").IsNotNull(authToken)
                                .WithId("191129143200").IsTrue(authToken.Authenticated)
                                .WithId("191129143148").IsNotNull(policy)
                                .WithId("191129143204").IsNotNullOrEmpty(gatewayId);

      var consumptionSettings = Database.Get().ConsumptionSettings.TryGet(gatewayId);
      // A policy that still accepts the stored record returns it without a server call.
      if (!policy.IsExpired(consumptionSettings))
        return ResultInfo.Success(consumptionSettings);


      // Get requires stored plant features for the gateway, normally written by Features; they are
      // mapped back to a DTO and sent with the request.
      var plantFeature = Database.Get().PlantFeatures.Get(gatewayId);
      var plantFeatureDTO = (ObjMapper.Map(plantFeature, new RemotePlantFeaturesDTO()));
      var result = await PlantProxy.Get().GetConsumptionsSettings(authToken, gatewayId, plantFeatureDTO, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure<ConsumptionSettings>(result.FailureReason());

      var consumptionsSettingsDTO = result.Result;
      
      // Euro is the fallback whenever the server's currency value is not a valid enum member.
      var currency = eCurrency.Euro;
      if (EnumUtils.IsValid(consumptionsSettingsDTO.Currency))
        currency = EnumMapper.Map<eCurrencyDTO>(consumptionsSettingsDTO.Currency).To<eCurrency>();

      consumptionSettings = new ConsumptionSettings
                                 {
                                   GatewayId          = gatewayId,
                                   Currency           = currency,
                                   GasCost            = consumptionsSettingsDTO.GasCost,
                                   ElectricityCost    = consumptionsSettingsDTO.ElectricityCost
                                 };
      // GasType and GasEnergyUnit are set only from valid values; otherwise they keep the
      // ConsumptionSettings defaults.
      if (EnumUtils.IsValid(consumptionsSettingsDTO.GasType))
        consumptionSettings.GasType = EnumMapper.Map<eGasTypeDTO>(consumptionsSettingsDTO.GasType).To<eGasType>();

      if (EnumUtils.IsValid(consumptionsSettingsDTO.GasEnergyUnit))
        consumptionSettings.GasEnergyUnit = EnumMapper.Map<eGasEnergyUnitDTO>(consumptionsSettingsDTO.GasEnergyUnit).To<BrineNex.Common.UnitOfMeasures.eGasEnergyUnit>();

      // Stored so that later calls can be answered from the database while the policy allows it.
      Database.Get().ConsumptionSettings.AddOrUpdate(consumptionSettings);
      return ResultInfo.Success(consumptionSettings);
    }

    public async Task<IResultInfo<RemoteControl>> RemoteControl(AuthToken authToken, string gatewayId, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("200713120423").IsNotNull(authToken)
                                .WithId("200713120427").IsTrue(authToken.Authenticated)
                                .WithId("200713120430").IsNotNull(policy)
                                .WithId("200713120433").IsNotNullOrEmpty(gatewayId, true);

      var remoteControl = Database.Get().RemoteControls.TryGet(gatewayId);
      // Same cache rule as the other readers: a record the policy still accepts is returned as is.
      if (!policy.IsExpired(remoteControl))
        return ResultInfo.Success(remoteControl);


      var result = await RemoteControlProxy.Get().Get(authToken, gatewayId, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure<RemoteControl>(result.FailureReason());

      var remoteControlDTO = result.Result;
      // A null DTO means no remote-control data for the gateway; a bare record with just the
      // gateway id is still stored, so it is cached like the specified case.
      if (remoteControlDTO == null)
      {
        remoteControl = new RemoteControl { GatewayId = gatewayId };
        Database.Get().RemoteControls.AddOrUpdate(remoteControl);
      }
      else
      {
        // Only a non-null reply marks the record as specified and copies its request and expiry
        // times.
        remoteControl = new RemoteControl
                          {
                            GatewayId = gatewayId,
                            IsSpecified = true,
                            ExpiresOn = remoteControlDTO.ExpiresOn,
                            RequestedOn = remoteControlDTO.RequestedOn
                          };
        Database.Get().RemoteControls.AddOrUpdate(remoteControl);
      }
      return ResultInfo.Success(remoteControl);
    }

    public async Task<IResultInfo<Null>> AcceptRemoteControlRequest(AuthToken authToken, string gatewayId, DateTime requestedOn, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("170914083006").IsNotNull(authToken)
                                .WithId("170914083018").IsNotNullOrEmpty(gatewayId);

      // If the token is not authenticated and the last login remembers its credentials, a fresh
      // sign-in replaces the token; if RememberMe is false, the original token is passed on
      // unchanged.
      if (!authToken.Authenticated)
      {
        var login = Database.Get().Logins.TryGetMostRecent();
        if (login.RememberMe())
        {
          var result = await AuthService.Get().SignIn(login.UserName, login.Password, false, cancellationToken);
          if (!result.Success || !result.Result.Authenticated)
            return ResultInfo.Failure("Authentication failed");

          authToken = result.Result;
        }
      }

      // The request time goes to the server as a 64-bit value produced by the default converter.
      long requestedOnDt = DateTimeConverter.Default.ToInt64(requestedOn);

      var resultAccept = await RemoteControlProxy.Get().AcceptRequest(authToken, gatewayId, requestedOnDt, cancellationToken);
      if (!resultAccept.Success)
        return ResultInfo.Failure(resultAccept.FailureReason());

      // ExpiresOn comes from the server's reply, while RequestedOn keeps the caller's own
      // DateTime.
      RemoteControl newRemoteControl = new RemoteControl
      {
        GatewayId = gatewayId,
        IsSpecified = true,
        ExpiresOn = resultAccept.Result.ExpiresOn,
        RequestedOn = requestedOn
      };

      Database.Get().RemoteControls.AddOrUpdate(newRemoteControl);

      return ResultInfo.Success();
    }

    public async Task<IResultInfo<Null>> RejectRemoteControlRequest(AuthToken authToken, string gatewayId, DateTime requestedOn, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("170914082927").IsNotNull(authToken)
                                .WithId("170914082942").IsNotNullOrEmpty(gatewayId);

      // Same re-sign-in rule as AcceptRemoteControlRequest.
      if (!authToken.Authenticated)
      {
        var login = Database.Get().Logins.TryGetMostRecent();
        if (login.RememberMe())
        {
          var result = await AuthService.Get().SignIn(login.UserName, login.Password, false, cancellationToken);
          if (!result.Success || !result.Result.Authenticated)
            return ResultInfo.Failure("Authentication failed");

          authToken = result.Result;
        }
      }

      Database.Get().Plants.Get(gatewayId);

      long requestedOnDt = DateTimeConverter.Default.ToInt64(requestedOn);

      var resultDelete = await RemoteControlProxy.Get().RejectRequest(authToken, gatewayId, requestedOnDt, cancellationToken);
      if (!resultDelete.Success)
        return ResultInfo.Failure(resultDelete.FailureReason());

      // After a rejection, the stored record is reset to not specified, with no request or expiry
      // times.
      RemoteControl newRemoteControl = new RemoteControl
      {
        GatewayId = gatewayId,
        IsSpecified = false,
      };

      Database.Get().RemoteControls.AddOrUpdate(newRemoteControl);

      return ResultInfo.Success();
    }

    public async Task<IResultInfo<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eDhwMode newValue, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("180509093557").IsNotNull(authToken)
        .WithId("180509093604").IsTrue(authToken.Authenticated)
        .WithId("180509093611").IsNotNullOrEmpty(gatewayId);

      // The stored plant data must exist; its current DHW mode is sent along with the new one.
      var plantData = Database.Get().PlantData.Get(gatewayId);
      var result = await PlantDataProxy.Get().SetDhwMode(authToken, gatewayId, newValue, plantData.DhwMode.Value, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      // The local value changes only after the server confirmed the new mode.
      plantData.DhwMode.Value = newValue;
      Database.Get().PlantData.AddOrUpdate(plantData);

      return ResultInfo.Success();
    }

    /// <summary>
    /// As SetDhwMode: the stored value goes with the new one, and is replaced once the server
    /// confirmed the change.
    /// </summary>
    public async Task<IResultInfo<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().IsNotNull(authToken).IsTrue(authToken.Authenticated).IsNotNullOrEmpty(gatewayId);

      var plantData = Database.Get().PlantData.Get(gatewayId);
      // HeatingPumpBoostDhw is a plain bool on PlantData, so it is passed and assigned directly,
      // unlike the .Value wrappers of the enum settings.
      var result = await PlantDataProxy.Get().SetHpSystemBoostDhw(authToken, gatewayId, newValue, plantData.HeatingPumpBoostDhw, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      plantData.HeatingPumpBoostDhw = newValue;
      Database.Get().PlantData.AddOrUpdate(plantData);

      return ResultInfo.Success();
    }

    /// <summary>
    /// As SetDhwMode: the stored value goes with the new one, and is replaced once the server
    /// confirmed the change.
    /// </summary>
    public async Task<IResultInfo<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().IsNotNull(authToken).IsTrue(authToken.Authenticated).IsNotNullOrEmpty(gatewayId);

      var plantData = Database.Get().PlantData.Get(gatewayId);
      var result = await PlantDataProxy.Get().SetHpSystemQuietMode(authToken, gatewayId, newValue, plantData.HeatingPumpQuiet, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      plantData.HeatingPumpQuiet = newValue;
      Database.Get().PlantData.AddOrUpdate(plantData);

      return ResultInfo.Success();
    }

    /// <summary>
    /// As SetDhwMode: the stored value goes with the new one, and is replaced once the server
    /// confirmed the change.
    /// </summary>
    public async Task<IResultInfo<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().IsNotNull(authToken).IsTrue(authToken.Authenticated).IsNotNullOrEmpty(gatewayId);

      var plantData = Database.Get().PlantData.Get(gatewayId);
      var result = await PlantDataProxy.Get().SetHybridSystemQuietMode(authToken, gatewayId, newValue, plantData.HybridQuiet, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      plantData.HybridQuiet = newValue;
      Database.Get().PlantData.AddOrUpdate(plantData);

      return ResultInfo.Success();
    }

    /// <summary>
    /// As SetDhwMode: the stored value goes with the new one, and is replaced once the server
    /// confirmed the change.
    /// </summary>
    public async Task<IResultInfo<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newValue, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().IsNotNull(authToken).IsTrue(authToken.Authenticated).IsNotNullOrEmpty(gatewayId);

      var plantData = Database.Get().PlantData.Get(gatewayId);
      // HybridMode is wrapped like DhwMode, so the current value is read and written through
      // .Value.
      var result = await PlantDataProxy.Get().SetHybridSystemHybridMode(authToken, gatewayId, newValue, plantData.HybridMode.Value, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      plantData.HybridMode.Value = newValue;
      Database.Get().PlantData.AddOrUpdate(plantData);

      return ResultInfo.Success();
    }

    /// <summary>
    /// As SetDhwMode: the stored value goes with the new one, and is replaced once the server
    /// confirmed the change.
    /// </summary>
    public async Task<IResultInfo<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newValue, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().IsNotNull(authToken).IsTrue(authToken.Authenticated).IsNotNullOrEmpty(gatewayId);

      var plantData = Database.Get().PlantData.Get(gatewayId);
      var result = await PlantDataProxy.Get().SetHybridSystemTankChargeMode(authToken, gatewayId, newValue, plantData.HybridTankChargeMode.Value, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      plantData.HybridTankChargeMode.Value = newValue;
      Database.Get().PlantData.AddOrUpdate(plantData);

      return ResultInfo.Success();
    }

    public async Task<IResultInfo<Null>> SetLocation(AuthToken authToken, string gatewayId, Location location, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("150721170218").IsNotNull(authToken)
        .WithId("150721170227").IsTrue(authToken.Authenticated)
        .WithId("150721170233").IsNotNullOrEmpty(gatewayId)
        .WithId("150721170245").IsNotNull(location);

      // The location is mapped to a DTO for the server, but the caller's Location object itself is
      // what gets stored locally.
      var locationDTO = CoreObjMapper.Get().Map(location, new LocationDTO());
      var result      = await PlantProxy.Get().SetLocation(authToken, gatewayId, locationDTO, cancellationToken);

      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      // The plant's whole Location is replaced, not merged field by field.
      var plant       = Database.Get().Plants.Get(gatewayId);
      plant.Location  = location;
      Database.Get().Plants.AddOrUpdate(plant);

      return ResultInfo.Success();
    }

    public async Task<IResultInfo<Null>> RenamePlantEtc(AuthToken authToken, string gatewayId, RenamePlantEtcDTO renamePlantEtcDTO, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("190328145115").IsNotNull(authToken)
        .WithId("190328145124").IsTrue(authToken.Authenticated)
        .WithId("190328145131").IsNotNullOrEmpty(gatewayId);

      // renamePlantEtcDTO is sent as is; the stored plant is changed only after success.
      var result = await PlantProxy.Get().RenamePlantEtc(authToken, gatewayId, renamePlantEtcDTO, cancellationToken);
      if (!result.Success)
        return ResultInfo.Failure(result.FailureReason());

      var plant = Database.Get().Plants.Get(gatewayId);
      plant.Name = renamePlantEtcDTO.Name;
      // A missing Location is created first, so only Address and PostalCode are overwritten and
      // any other stored location fields are kept.
      plant.Location = plant.Location ?? new Location();
      plant.Location.Address = renamePlantEtcDTO.Street;
      plant.Location.PostalCode = renamePlantEtcDTO.PostalCode;
      Database.Get().Plants.AddOrUpdate(plant);

      return ResultInfo.Success();
    }
    #endregion


    #region Private methods


    /// <summary>
    /// Makes the stored zones of a gateway match the DTO's zone list: matching numbers are updated,
    /// new numbers are added, and stored zones absent from the DTO are removed. Example: stored 1,
    /// 2 and 3, DTO 1 and 4 gives 1 updated, 4 added, 2 and 3 removed.
    /// </summary>
    void _UpdateZoneRepository(string gatewayId, RemotePlantFeaturesDTO featuresDTO)
    {
      Check.That<PreCondition>().WithId("191001121127").IsNotNullOrEmpty(gatewayId, true)
                                .WithId("191001121115").IsNotNull(featuresDTO);


      // NOTE Import the existing zones into a dictionary keyed by zone number
      //      for fast number-by-number contains operations

      var indexer = Database.Get().Zones.Where(gatewayId).ToDictionary(z => z.ZoneNumber);

      // A null zone list counts as empty, which removes every stored zone for the gateway.
      foreach (var zoneDTO in featuresDTO.Zones.EmptyIfNull())
      {
        Zone storedZone;

        // An existing zone keeps its other stored fields; only the name, the room-sensor flag and
        // the geofence flag are refreshed.
        if (indexer.TryGetValue(zoneDTO.Number, out storedZone)) // NOTE Fast contains
        {
          storedZone.Name = zoneDTO.Name;
          storedZone.HasRoomSensor = zoneDTO.HasRoomSensor;
          storedZone.GeofenceDerogaEnabled = zoneDTO.GeofenceDerogaEnabled;
        }
        else
        {
          storedZone = new Zone
            {
              GatewayId = gatewayId,
              ZoneNumber = zoneDTO.Number,
              Name = zoneDTO.Name,
              HasRoomSensor = zoneDTO.HasRoomSensor,
              GeofenceDerogaEnabled = zoneDTO.GeofenceDerogaEnabled
            };
        }

        // When the DTO has no virtual zones, IsVirtual and VirtualInfo are not reset, so existing
        // zones keep their previous values.
        if (featuresDTO.HasVirtualZones)
        {
          storedZone.IsVirtual = true;
          // When the mapping yields null, Undefined() is stored instead.
          storedZone.VirtualInfo = ObjMapper.Map(zoneDTO.VirtualInfo, new VirtualZoneInfo()) ?? VirtualZoneInfo.Undefined();
        }

        Database.Get().Zones.AddOrUpdate(storedZone);
        // Removing each handled number leaves in the dictionary only zones that the DTO did not
        // mention.
        indexer.Remove(storedZone.ZoneNumber); // NOTE Fast contains
      }

      // NOTE At this point, the indexer contains ONLY ALIENS
      indexer.Values.Each(z => Database.Get().Zones.Remove(z));
    }


    /// <summary>
    /// Deletes standard and BSB zone data whose zone number is not in the DTO's zone list; it never
    /// adds rows, which are filled elsewhere.
    /// </summary>
    void _UpdateZoneDataRepository(string gatewayId, RemotePlantFeaturesDTO featuresDTO)
    {
      Check.That<PreCondition>().WithId("191001121633").IsNotNullOrEmpty(gatewayId, true)
                                .WithId("161102152437").IsNotNull(featuresDTO);

      // Example: DTO zones 1 and 3 give the set {1, 3}, so data for zone 2 is deleted from both
      // tables.
      var zoneNumbers = Enumerable.ToHashSet(featuresDTO.Zones.EmptyIfNull().Select(x => x.Number));

      var existingStandardZoneData = Database.Get().ZoneData.Where(gatewayId);
      var existingBsbZonesData     = Database.Get().BsbZoneData.Where(gatewayId);
      
      
      // Both tables are pruned with the same number set, so they stay aligned with the zones kept
      // by _UpdateZoneRepository.
      existingStandardZoneData.Where(z => !zoneNumbers.Contains(z.ZoneNumber))
                      .Each(z => Database.Get().ZoneData.Remove(z)); // Remove the aliens

      existingBsbZonesData.Where(z => !zoneNumbers.Contains(z.ZoneNumber))
                      .Each(z => Database.Get().BsbZoneData.Remove(z)); // Remove the aliens
    }


    /// <summary>
    /// Deletes BSB holidays whose zone number no longer appears in the DTO; with a null or empty
    /// zone list, every holiday stored for the gateway is removed.
    /// </summary>
    void _UpdateBsbHolidayRepository(string gatewayId, RemotePlantFeaturesDTO featuresDTO)
    {
      Check.That<PreCondition>().WithId("191001121546").IsNotNullOrEmpty(gatewayId, true)
                                .WithId("161102152437").IsNotNull(featuresDTO);

      var zoneNumbers = Enumerable.ToHashSet(featuresDTO.Zones.EmptyIfNull().Select(x => x.Number));

      Database.Get().BsbHolidays.Where(gatewayId)
                      .Where(h => !zoneNumbers.Contains(h.ZoneNumber))
                      .Each(z => Database.Get().BsbHolidays.Remove(z)); // Remove the aliens
    }


    #endregion
  }
}
