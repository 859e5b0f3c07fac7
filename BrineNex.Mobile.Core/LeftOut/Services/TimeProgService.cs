using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

// ReSharper disable RedundantStringFormatCall

namespace BrineNex.Mobile.Core.Services
{
  /// <summary>
  ///   Service for accessing programs.
  /// </summary>
  public class TimeProgService : DiagnosableObject, ITimeProgService
  {
    #region Construction, destruction, initialization
    /// <summary>
    /// Initializes a new instance of TimeProgService class.
    /// </summary>
    public TimeProgService(
      ITimeProgProxy timeProgProxy,
      IDatabase database,
      IAppSettings appSettings,
      IClock clock,
      ReadOnlyAppState appState)
    {
      Check.That<PreCondition>().WithId("710201000840").IsNotNull(timeProgProxy);
      Check.That<PreCondition>().WithId("710201000841").IsNotNull(database);
      Check.That<PreCondition>().WithId("710201000842").IsNotNull(appSettings);
      Check.That<PreCondition>().WithId("710201000843").IsNotNull(clock);
      Check.That<PreCondition>().WithId("710201000844").IsNotNull(appState);

      m_timeProgProxy = timeProgProxy;
      m_database = database;
      m_appSettings = appSettings;
      m_clock = clock;
      m_appState = appState;

      ObjMapper = new ObjMapper();
    }
    #endregion

    #region Public, non-virtual methods
    /// <summary>
    ///   Returns time programs for the gateway specified.
    /// </summary>
    /// <param name="authToken">Authentication token; not null, authenticated</param>
    /// <param name="gatewayId">Gateway id. Not null, not empty</param>
    /// <param name="progIds">Program ids to retrieve. Not null, not empty, any enum.</param>
    /// <param name="policy">Cache expiration policy used to expire value in cache. Not null.</param>
    /// <param name="cancellationToken">Optional. <see cref="CancellationToken"/></param>
    /// <returns>TimeProgs.</returns>
    /// <exception cref="PreConditionException">When any precondition fails</exception>
    /// <exception cref="UnauthorizedException">When user authorization fails</exception>
    /// <exception cref="CommunicationException">When any communication problem occurred</exception>
    public async Task<IResultInfo<IList<TimeProg>>> GetTimeProgs(AuthToken authToken, string gatewayId, IEnumerable<eProgId> progIds, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
    {
      // The chain enumerates progIds several times, so a lazy sequence is evaluated once per check
      // and again for the cache filter and the remote call.
      Check.That<PreCondition>().WithId("710201000845").IsNotNull(authToken).
        WithId("710201000846").IsTrue(authToken.Authenticated).
        WithId("710201000847").IsNotNullOrEmpty(gatewayId, true).
        WithId("710201000848").IsNotNull(progIds).
        WithId("710201000849").IsTrue(progIds.Any()).
        WithId("710201000850").IsTrue(progIds.All(UtilsLite.EnumHelper<eProgId>.Contains)).
        WithId("160415093712").IsNotNull(policy);

      // The cache is filtered to the requested programs before the freshness check, so a fresh
      // cache that holds only some of them still returns just those, without fetching the rest.
      var dbPrograms = m_database.TimeProgs.Where(gatewayId).Where(x => progIds.Contains(x.ProgId));
      // The expiration policy alone decides whether to skip the remote call; a non-expired cache
      // is returned as is, even when it is empty.
      if (!policy.IsExpired(dbPrograms))
        return ResultInfo.Success(dbPrograms.ToArray());

      // The logger covers only the remote part; cache hits return before it is created, and the
      // finally block disposes it on every exit, including exceptions.
      var cp = CodePerformanceLogger.Create("TimeProgService.GetTimeProgs progIds:{0}".FormatMe(progIds.ToCommaSeparatedString(",")));
      try {
        ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>> proxyResult =
          await m_timeProgProxy.GetTimeProgs(authToken, gatewayId, progIds, cancellationToken);
        // A failed call returns its status as a failure reason and leaves the cache unchanged.
        if (!proxyResult.Success)
          return ResultInfo.Failure<IList<TimeProg>>(proxyResult.StatusCode.ToFailureReason());
        var timeProgs = new List<TimeProg>();
        // A null result from a successful call means the gateway has no programs, so every cached
        // program of this gateway is removed and an empty list is returned.
        if (proxyResult.Result != null) {
          foreach (var kv in proxyResult.Result) {
            var packedWeeklyPlan = ObjMapper.Map(kv.Value, new PackedWeeklyPlan());
            // The fetched plan is unpacked here, and every returned program replaces its cached
            // copy.
            var timeProg = new TimeProg {GatewayId = gatewayId, ProgId = kv.Key, WeeklyPlan = packedWeeklyPlan.ToWeeklyPlan(null)};
            timeProgs.Add(timeProg);
            m_database.TimeProgs.AddOrUpdate(timeProg);
          }
        }
        else {
          var all = m_database.TimeProgs.Where(gatewayId);
          all.Each(CollectGarbage);
        }

        return ResultInfo.Success(timeProgs);
      }
      finally {
        cp?.Dispose();
      }
    }

    /// <summary>
    ///   Sets time program for the gateway.
    /// </summary>
    /// <param name="authToken">Authentication token; not null, authenticated</param>
    /// <param name="gatewayId">Gateway id. Not null, not empty</param>
    /// <param name="progId">Program id. Must be any of those enum values.</param>
    /// <param name="weeklyPlan">Weekly plan. Not null.</param>
    /// <param name="cancellationToken">Optional. <see cref="CancellationToken"/></param>
    /// <returns>program set or not</returns>
    /// <exception cref="PreConditionException">When precondition fails</exception>
    /// <exception cref="CommunicationException">When any communication problem occurred</exception>
    /// <exception cref="UnauthorizedException">When authentication fails</exception>
    public async Task<IResultInfo<Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId, WeeklyPlan weeklyPlan, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("710201000851").IsNotNull(authToken);
      Check.That<PreCondition>().WithId("710201000852").IsTrue(authToken.Authenticated);
      Check.That<PreCondition>().WithId("710201000853").IsNotNullOrEmpty(gatewayId, true);
      Check.That<PreCondition>().WithId("710201000854").IsTrue(UtilsLite.EnumHelper<eProgId>.Contains(progId));
      Check.That<PreCondition>().WithId("710201000855").IsNotNull(weeklyPlan);

      // The plan is sent packed; PackedWeeklyPlan does the conversion and the mapper only copies
      // it into the transfer object.
      var packedWeeklyPlan = PackedWeeklyPlan.FromWeeklyPlan(weeklyPlan);
      var packedWeeklyPlanDto = ObjMapper.Map(packedWeeklyPlan, new PackedWeeklyPlanDTO());
      ProxyResult proxyResult = await m_timeProgProxy.SetTimeProg(authToken, gatewayId, progId, packedWeeklyPlanDto, cancellationToken);
      if (!proxyResult.Success)
        return ResultInfo.Failure(proxyResult.StatusCode.ToFailureReason());

      // The id is trimmed only here, while GetTimeProgs stores and filters by the untrimmed id, so
      // " gw" and "gw" may end up as separate cache entries.
      var timeProg = new TimeProg {GatewayId = gatewayId.Trim(), ProgId = progId, WeeklyPlan = weeklyPlan};
      // The cache is written only after the remote service accepted the plan; a failed call leaves
      // the cached copy untouched.
      m_database.TimeProgs.AddOrUpdate(timeProg);
      return ResultInfo.Success();
    }
    #endregion

    #region Internal properties
    /// <summary>
    /// Settable so that another mapper can replace the default one.
    /// </summary>
    internal IObjMapper ObjMapper { get; set; }
    #endregion

    #region Private methods
    /// <summary>
    /// Removes one cached program; used when the remote service reports no programs for the
    /// gateway.
    /// </summary>
    private void CollectGarbage(TimeProg x)
    {
      m_database.TimeProgs.Remove(x);
    }
    #endregion

    #region Private fields
    private readonly ITimeProgProxy m_timeProgProxy;
    private readonly IDatabase m_database;
    private readonly IAppSettings m_appSettings;
    private readonly IClock m_clock;
    private readonly ReadOnlyAppState m_appState;
    #endregion
  }
}
