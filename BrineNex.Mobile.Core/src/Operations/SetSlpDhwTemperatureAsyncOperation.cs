/*
 * Sets the SLP DHW comfort temperature, and the economy temperature when one is given, in the
 * local database straight away, then writes them to the server and queues a merged sync.
 * OnBeforeEnqueue keeps the items it reads as previous values and stores changed clones;
 * _DoRunAsync builds its server request from those previous items, so it depends on that call
 * having run first. The economy item is read, written, synced and undone only when a reduced
 * temperature was supplied. Undo writes the saved items back, and a resync reloads SLP DHW data
 * with the cache treated as expired.
 */
namespace BrineNex.Mobile.Core.Operations
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using BrineNex.Mobile.Core.Services;
  using BrineNex.Mobile.Core.Services.CachePolicies;
  using BrineNex.Mobile.Entities;
  using BrineNex.Mobile.Entities.Repos;
  using global::SQLite.Repos;
  using UtilsLite;
  using UtilsLite.Extensions;
  using UtilsLite.Patterns;

  public class SetSlpDhwTemperatureAsyncOperation
      : AsyncOperationBase
      , IResyncableOperation
  {
    public enum eTempKind
    {
      Manual = 1,
      TimeProg
    }

    private readonly decimal m_newComfortTemp;

    /// <summary>
    /// Null means only the comfort temperature changes; the economy item is then never read,
    /// written, synced or restored.
    /// </summary>
    private readonly decimal? m_newReducedTemp;

    /// <summary>
    /// Item as read before the change; only its clone is modified, so this keeps the old value for
    /// Undo.
    /// </summary>
    private DataItem m_prevComfort;

    private DataItem m_prevReduced;

    public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

    public SetSlpDhwTemperatureAsyncOperation(AppStateSnapshot appState
      , decimal newComfortTemp
      , decimal? newReducedTemp)
        : base(eOperationId.SetSlpDhwTemperature, appState)
    {
      m_newComfortTemp = newComfortTemp;
      m_newReducedTemp = newReducedTemp;
    }

    public override bool HasTargetZone
    {
      get { return false; }
    }

    protected override async Task<IResultInfo<Null>> _DoRunAsync()
    {
      // Write data to server
      var setItems = new List<SetDataItem>() { SetDataItem.New(m_prevComfort, m_newComfortTemp) };
      // m_prevReduced is set only when a reduced temperature was given, so this check follows that
      // condition and ValueOrDefault yields the supplied value.
      if (m_prevReduced != null)
      {
        setItems.Add(SetDataItem.New(m_prevReduced, m_newReducedTemp.ValueOrDefault()));
      }

      var result = await DataItemService.@_.SetItems(m_appState.AuthToken
        , m_appState.CurrentGatewayId
        , setItems
        , m_cancellationTokenSource.Token);

      // The server result is reduced to plain success or failure.
      return result.Success ? ResultInfo.Success() : ResultInfo.Failure();
    }

    internal override void OnBeforeEnqueue()
    {
      var gatewayId = m_appState.CurrentGatewayId;

      m_prevComfort = Database.@_.DataItems.Get(gatewayId, 0, eDataItemId.SlpDhwComfortTemp);

      DataItem comfort;
      if (m_newReducedTemp != null)
      {
        m_prevReduced = Database.@_.DataItems.Get(gatewayId, 0, eDataItemId.SlpDhwEconomyTemp);
      }

      // The clone is changed instead of the read item so that m_prevComfort still holds the old
      // temperature.
      comfort = m_prevComfort.CloneMe();
      comfort.Value = m_newComfortTemp;
      Database.@_.DataItems.AddOrUpdate(comfort);

      if (m_newReducedTemp != null)
      {
        var reduced = m_prevReduced.CloneMe();
        reduced.Value = m_newReducedTemp.Value;
        Database.@_.DataItems.AddOrUpdate(reduced);
      }
    }

    internal override void OnAfterEnqueue()
    {
      // Get any pending synchronization operation and merge
      // This will only run when the operation is the one enqueued last
      var prevOps = RemoveFromQueue(eOperationId.SynchronizeData);

      // Any queued sync operations are removed and merged into this one, leaving a single
      // SynchronizeData operation in the queue.
      var op = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
      foreach (var aprevSyncOp in prevOps.OfType<SynchronizeDataAsyncOperation>())
      {
        op = op.Merge(aprevSyncOp);
      }

      OperationQueue.@_.Enqueue(op);
    }

    /// <summary>
    /// An instance property because its contents depend on m_newReducedTemp; with only a comfort
    /// temperature it yields ComfortTemp then Status, with both it also yields EconomyTemp in
    /// between.
    /// </summary>
    private IEnumerable<eDataItemId> _ItemsToSync
    {
      get
      {
        yield return eDataItemId.SlpDhwComfortTemp;

        if (m_newReducedTemp != null)
        {
          yield return eDataItemId.SlpDhwEconomyTemp;
        }

        // We need this item because the back-end sets subordinated values according to operative mode
        yield return eDataItemId.SlpDhwStatus;
      }
    }

    internal override void Undo()
    {
      // Overwrites the optimistic values with the items read in OnBeforeEnqueue; the economy item
      // is restored only if it was read.
      Database.@_.DataItems.AddOrUpdate(m_prevComfort);

      if (m_prevReduced != null)
      {
        Database.@_.DataItems.AddOrUpdate(m_prevReduced);
      }
    }


    /// <summary>
    /// Reload of all SLP DHW data for the current plant, ignoring any cached copy, as requested by
    /// the user.
    /// </summary>
    public Option<AsyncOperationBase> CreateResyncOperation()
    {
      var plant = Database.@_.PlantFeatures.Get(m_appState.CurrentGatewayId);

      return ReloadSlpDhwDataAsyncOperation.Create(m_appState
        , plant
        , CacheExpirationPolicy.AlwaysExpired
        , explicitlyRequestedByUser: true);
    }

    public bool CanResync
    {
      get { return true; }
    }

  }
}
