/*
 * Serves per-gateway energy reports: produced and consumed kWh sequences, energy account figures
 * and CO2 savings, plus a reset of that data. Each read method first loads the gateway's rows from
 * the local database and hands them to the caller's cache expiration policy; unexpired rows are
 * returned as they are. Otherwise the report proxy is called, its DTOs are turned into entities,
 * and those are written inside one database transaction before being returned. A failed proxy call
 * returns a failure built from its status code before any transaction starts, so stored rows stay
 * as they were. Reset clears the stored rows only after the server confirms the reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Services
{
  /// <summary>
  /// Reads go through the database first and the proxy second; the database acts as the cache that
  /// the expiration policies judge.
  /// </summary>
  public class ReportService : DiagnosableObject, IReportService
  {
    #region Construction & Destruction

    /// <summary>
    /// Every dependency must be non-null, checked by precondition before any field is set.
    /// </summary>
    public ReportService(IReportProxy reportProxy, IDatabase database, IAppSettings appSettings, IClock clock,
                         ReadOnlyAppState appState)
    {
      Check.That<PreCondition>().WithId("710201000823").IsNotNull(reportProxy);
      Check.That<PreCondition>().WithId("710201000824").IsNotNull(database);
      Check.That<PreCondition>().WithId("710201000825").IsNotNull(appSettings);
      Check.That<PreCondition>().WithId("710201000826").IsNotNull(clock);
      Check.That<PreCondition>().WithId("710201000827").IsNotNull(appState);

      m_reportProxy = reportProxy;
      m_database = database;
      m_appSettings = appSettings;
      m_clock = clock;
      m_appState = appState;

      // The default mapper can be swapped because the property setter is internal.
      ObjMapper = new ObjMapper();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Used only by _GetSequences to copy each SequenceDTO onto a new Sequence.
    /// </summary>
    internal IObjMapper ObjMapper { get; set; }

    #endregion

    #region Interface: IReportService

    /// <summary>
    /// Produced energy covers only the Solar sequence kind.
    /// </summary>
    public Task<IResultInfo<IList<Sequence>>> ProdKwhSequences(AuthToken     authToken,
                                                                string        gatewayId,
                                                                ICacheExpirationPolicy policy,
                                                                CancellationToken       cancellationToken)
    {
      return _GetSequences(authToken, gatewayId, policy, true, cancellationToken);
    }

    /// <summary>
    /// Consumed energy covers the Ch and Dhw kinds, plus Cool when the gateway's plant mode
    /// supports cooling.
    /// </summary>
    public Task<IResultInfo<IList<Sequence>>> ConsKwhSequences(AuthToken       authToken,
                                                                string              gatewayId,
                                                                ICacheExpirationPolicy policy,
                                                                CancellationToken   cancellationToken)
    {
      return _GetSequences(authToken, gatewayId, policy, false, cancellationToken);
    }

    public async Task<IResultInfo<IList<EnergyAccount>>> EnergyAccount(AuthToken           authToken,
                                                                       string              gatewayId,
                                                                       ICacheExpirationPolicy policy,
                                                                       CancellationToken   cancellationToken)
    {
      Check.That<PreCondition>()
           .WithId("710201000831").IsNotNull(authToken)
           .WithId("710201000832").IsTrue(authToken.Authenticated)
           .WithId("710201000833").IsNotNullOrEmpty(gatewayId, true)
           .WithId("160415091627").IsNotNull(policy);
      // The policy receives the stored list even when it is empty, so whether an empty cache
      // counts as expired is up to the policy.
      IList<EnergyAccount> source = m_database.EnergyAccounts.Where(gatewayId);
      if (!policy.IsExpired(source))
      {
        return ResultInfo.Success(source);
      }
      ProxyResult<Dictionary<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>>> result =
        await m_reportProxy.EnergyAccount(authToken, gatewayId, cancellationToken).ConfigureAwait(false);
      if (!result.Success)
      {
        return ResultInfo.Failure<IList<EnergyAccount>>(result.StatusCode.ToFailureReason());
      }
      var energyAccounts = new List<EnergyAccount>();
      using (var transaction = m_database.BeginTransaction())
      {
        // All existing rows for the gateway are removed before the new ones are written. Without
        // this, a period or usage missing from the new response would keep its old figures.
        IList<EnergyAccount> oldAccounts = m_database.EnergyAccounts.Where(gatewayId);
        oldAccounts.Each(x => ((IRepository<EnergyAccount>) m_database.EnergyAccounts).Remove(x));
        // A null or empty response still leaves placeholder rows with zero Electric and Gas for
        // every period combined with every usage except the one with value 0. For example, three
        // periods and three non-zero usages give nine rows. These rows are also what the caller
        // gets back.
        if (result.Result.IsNullOrEmpty())
        {
          foreach (eEnergyAccountPeriod Period in EnumHelper<eEnergyAccountPeriod>.Values)
          {
            foreach (eEnergyUsage Usage in from x in EnumHelper<eEnergyUsage>.Values
                                           where x != (eEnergyUsage)0
                                           select x)
            {
              var energyAccount = new EnergyAccount
                                  {
                                    GatewayId = gatewayId,
                                    Period = Period,
                                    Electric = 0,
                                    Gas = 0,
                                    Usage = Usage
                                  };
              m_database.EnergyAccounts.AddOrUpdate(energyAccount);
              energyAccounts.Add(energyAccount);
            }
          }
        }
        else
        {
          // Each dictionary key is a DTO period mapped to the entity period enum. Each usage entry
          // under it becomes one row.
          foreach (KeyValuePair<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>> item in result.Result)
          {
            foreach (EnergiesByUsageDTO itm in item.Value)
            {
              var energyAccount = new EnergyAccount
                                  {
                                    GatewayId = gatewayId,
                                    Period =
                                               EnumMapper.Map(item.Key).To<eEnergyAccountPeriod>(),
                                    Electric = itm.Electric,
                                    Gas = itm.Gas,
                                    Usage =
                                               EnumMapper.Map(itm.Usage).To<eEnergyUsage>()
                                  };
              m_database.EnergyAccounts.AddOrUpdate(energyAccount);
              energyAccounts.Add(energyAccount);
            }
          }
        }
        // The returned list holds the same in-memory objects that were written in this
        // transaction.
        transaction.Commit();
      }
      return ResultInfo.Success(energyAccounts);
    }

    public async Task<IResultInfo<CO2Report>> CO2Report(AuthToken         authToken,
                                                        string            gatewayId,
                                                        ICacheExpirationPolicy policy,
                                                        CancellationToken cancellationToken)
    {
      Check.That<PreCondition>()
           .WithId("710201000834").IsNotNull(authToken)
           .WithId("710201000835").IsTrue(authToken.Authenticated)
           .WithId("710201000836").IsNotNullOrEmpty(gatewayId, true)
           .WithId("160415092700").IsNotNull(policy);
      // At most one report is stored per gateway, looked up by gateway id.
      CO2Report source = m_database.CO2Reports.TryGet(gatewayId);
      if (!policy.IsExpired(source))
      {
        return ResultInfo.Success(source);
      }
      ProxyResult<CO2ReportDTO> result =
        await m_reportProxy.CO2Report(authToken, gatewayId, cancellationToken).ConfigureAwait(false);
      if (!result.Success)
      {
        return
          ResultInfo.Failure<CO2Report>(result.StatusCode.ToFailureReason());
      }
      using (var transaction = m_database.BeginTransaction())
      {
        // A successful call with a null body is stored as a report with both savings set to zero.
        var report = new CO2Report
                     {
                       GatewayId = gatewayId,
                       SavedAsKilograms = result.Result == null ? 0 : result.Result.SavedAsKilograms,
                       SavedCarKilometers = result.Result == null ? 0 : result.Result.SavedCarKilometers
                     };
        m_database.CO2Reports.AddOrUpdate(report);
        transaction.Commit();
        // Commit has already run, so returning from inside the using block still returns a saved
        // report.
        return ResultInfo.Success(report);
      }
    }

    public async Task<IResultInfo<bool>> Reset(AuthToken   authToken, string gatewayId,
                                               CancellationToken cancellationToken)
    {
      // No cache policy applies here: the server is always called first.
      Check.That<PreCondition>().WithId("710201000837").IsNotNull(authToken);
      Check.That<PreCondition>().WithId("710201000838").IsTrue(authToken.Authenticated);
      Check.That<PreCondition>().WithId("710201000839").IsNotNullOrEmpty(gatewayId, true);

      ProxyResult<bool> result = await m_reportProxy.Reset(authToken, gatewayId, cancellationToken).ConfigureAwait(false);
      if (!result.Success)
      {
        return ResultInfo.Failure<bool>(result.StatusCode.ToFailureReason());
      }
      // The server answered but did not reset. The result is a success carrying false, and local
      // data is left untouched.
      if (!result.Result)
      {
        return ResultInfo.Success(false);
      }
      // One transaction removes the gateway's sequences of every kind, its energy accounts and its
      // CO2 report, so the cached reports are cleared together.
      using (var transaction = m_database.BeginTransaction())
      {
        IList<Sequence> sequences = m_database.Sequences.Where(gatewayId);
        sequences.Each(x => ((IRepository<Sequence>) m_database.Sequences).Remove(x));

        IList<EnergyAccount> energyAccounts = m_database.EnergyAccounts.Where(gatewayId);
        energyAccounts.Each(x => ((IRepository<EnergyAccount>) m_database.EnergyAccounts).Remove(x));

        m_database.CO2Reports.Remove(gatewayId);
        transaction.Commit();
      }

      return ResultInfo.Success(true);
    }

    #endregion

    #region Methods

    /// <summary>
    /// producedKwh picks the kind set and the proxy endpoint. Both the cache check and the rebuild
    /// use the same kind list, so the two stay consistent.
    /// </summary>
    private async Task<IResultInfo<IList<Sequence>>> _GetSequences(AuthToken           authToken,
                                                                   string              gatewayId,
                                                                   ICacheExpirationPolicy policy,
                                                                   bool                producedKwh,
                                                                   CancellationToken   cancellationToken)
    {
      Check.That<PreCondition>()
           .WithId("710201000828").IsNotNull(authToken)
           .WithId("710201000829").IsTrue(authToken.Authenticated)
           .WithId("710201000830").IsNotNullOrEmpty(gatewayId, true)
           .WithId("160415083419").IsNotNull(policy);
      // The gateway's plant mode decides cooling support. It shapes both the kinds read from the
      // database and the usages requested from the server.
      bool coolingSupported = PlantModeHelper.IsCoolingSupported(m_database.PlantData.Get(gatewayId).PlantMode);
      var kinds = new List<eSequenceKind>();
      if (producedKwh)
      {
        kinds.Add(eSequenceKind.Solar);
      }
      else
      {
        kinds.Add(eSequenceKind.Ch);
        kinds.Add(eSequenceKind.Dhw);
        if (coolingSupported)
        {
          kinds.Add(eSequenceKind.Cool);
        }
      }
      // The cached sequences are only those of the selected kinds for this gateway.
      Sequence[] source = m_database.Sequences.Where(gatewayId, kinds).ToArray();
      if (!policy.IsExpired(source))
      {
        return ResultInfo.Success(source);
      }
      IResultInfo<IList<Sequence>> result;
      // The performance logger scope spans the remote call and the database write, including the
      // early failure return.
      using (CodePerformanceLogger.Create("ReportService._GetSequences"))
      {
        ProxyResult<List<SequenceDTO>> proxyResult;
        if (producedKwh)
        {
          proxyResult =
            await
              m_reportProxy.ProdKwhSequences(authToken, gatewayId, cancellationToken).ConfigureAwait(false);
        }
        else
        {
          // This list follows the kinds list: heat and hot water always, and cooling under the
          // same condition that adds the Cool kind.
          var consumptionUsages = new List<eEnergyUsageDTO>
                                  {
                                    eEnergyUsageDTO.eHeatUsage,
                                    eEnergyUsageDTO.eHotWaterUsage
                                  };
          if (coolingSupported)
          {
            consumptionUsages.Add(eEnergyUsageDTO.eCoolingUsage);
          }
          // HasSlp is true only when plant features exist for the gateway and report HasSlp;
          // missing features give false.
          proxyResult =
            await
              m_reportProxy.ConsKwhSequences(authToken, gatewayId, consumptionUsages, new ReportProxyContext { HasSlp = m_database.PlantFeatures.TryGet(gatewayId)?.HasSlp == true }, cancellationToken)
                .ConfigureAwait(false);
        }
        if (!proxyResult.Success)
        {
          return ResultInfo.Failure<IList<Sequence>>(proxyResult.StatusCode.ToFailureReason());
        }
        using (var transaction = m_database.BeginTransaction())
        {
          var sequences = new List<Sequence>();
          // For a non-empty response, each sequence is written with AddOrUpdate, and stored rows
          // are not cleared first.
          if (!proxyResult.Result.IsNullOrEmpty())
          {
            foreach (SequenceDTO dtoItem in proxyResult.Result)
            {
              Sequence sequence = ObjMapper.Map(dtoItem, new Sequence());
              sequence.GatewayId = gatewayId;
              // The plant used for local time comes from gatewayId. The time it yields is the same
              // for every sequence in the loop.
              Plant plant = m_database.Plants.Get(gatewayId);
              // Timestamps are anchored to the plant's local time at the moment of the call, not
              // to UTC.
              DateTime dateTime = plant.LocalTime(m_clock);
              int intervals;
              switch (sequence.Period)
              {
                // Hourly points are two hours apart and end on an even hour. For example, if
                // rounding gives 15:00, the odd hour moves back to 14:00. With 12 values there are
                // 11 intervals, so FirstXValue is 14:00 minus 22 hours, which is 16:00 the
                // previous day.
                case eSequencePeriod.Last24Hours:
                  {
                    DateTime value = dateTime.RoundToHours();
                    if (value.TimeOfDay.Hours%2 != 0)
                    {
                      value = value.AddHours(-1.0);
                    }
                    // Math.Max keeps an empty sequence from shifting the start forward. With zero
                    // values, FirstXValue equals the end hour.
                    intervals = Math.Max(sequence.YValues.Count - 1, 0);
                    sequence.FirstXValue = value.AddHours(-(intervals*2));
                    break;
                  }
                case eSequencePeriod.Last7Days:
                  {
                    // The start is local midnight minus one day per value. For example, 7 values
                    // start 7 days before today.
                    sequence.FirstXValue = dateTime.Date.AddDays(-sequence.YValues.Count);
                    break;
                  }
                case eSequencePeriod.Last30Days:
                  {
                    // Each value spans two days here. For example, 15 values start 30 days before
                    // today's date.
                    sequence.FirstXValue = dateTime.Date.AddDays(-(sequence.YValues.Count*2));
                    break;
                  }
                case eSequencePeriod.Last12Months:
                  {
                    // The start is one month back per value. For example, 12 values start 12
                    // months before today's date.
                    sequence.FirstXValue = dateTime.Date.AddMonths(-sequence.YValues.Count);
                    break;
                  }
                default:
                  {
                    // An unknown period throws out of the method before Commit runs.
                    throw new ArgumentOutOfRangeException();
                  }
              }
              // Only the mapped sequences are returned. The placeholders written in the else
              // branch are not.
              sequences.Add(sequence);
              m_database.Sequences.AddOrUpdate(sequence);
            }
          }
          else
          {
            // An empty or null response clears the stored sequences of these kinds. It then writes
            // one empty placeholder for each kind combined with every period, dated at today's UTC
            // date.
            IList<Sequence> oldSequences = m_database.Sequences.Where(gatewayId, kinds);
            oldSequences.Each(x => ((IRepository<Sequence>) m_database.Sequences).Remove(x));
            foreach (eSequenceKind kind in kinds)
            {
              foreach (eSequencePeriod period in EnumHelper<eSequencePeriod>.Values)
              {
                m_database.Sequences.AddOrUpdate(new Sequence
                                                 {
                                                   GatewayId = gatewayId,
                                                   FirstXValue = m_clock.UtcNow.Date,
                                                   Kind = kind,
                                                   Period = period,
                                                   YValues = UtilsLite.Collections.EmptyList<decimal>.Instance
                                                 });
              }
            }
          }
          transaction.Commit();
          // In the empty-response case this is a success with an empty list, even though
          // placeholders were stored.
          result = ResultInfo.Success(sequences);
        }
      }
      // Returned after the logger scope is disposed, so the timing covers the whole fetch and
      // save.
      return result;
    }

    #endregion

    #region Fields
    /// <summary>
    /// Remote source for all report data and for the reset.
    /// </summary>
    private readonly IReportProxy m_reportProxy;
    /// <summary>
    /// Local store that serves as the report cache. Every write in this class goes through a
    /// transaction obtained from it.
    /// </summary>
    private readonly IDatabase m_database;
    private readonly IAppSettings m_appSettings;
    /// <summary>
    /// Used to compute the plant's local time for sequence start points, and the UTC date for
    /// placeholders.
    /// </summary>
    private readonly IClock m_clock;
    private readonly ReadOnlyAppState m_appState;
    #endregion
  }
}
