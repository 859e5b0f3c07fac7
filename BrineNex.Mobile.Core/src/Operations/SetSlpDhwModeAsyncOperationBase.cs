/*
 * Switches the stored SlpDhwMode data item to a requested mode locally at once, then writes the
 * change to the server and queues a follow-up sync. OnBeforeEnqueue snapshots the current item and
 * stores the new value, so it has to run before _DoRunAsync, which asserts that the snapshot
 * exists and compares against it. OnAfterEnqueue swaps any queued SynchronizeData operations for
 * one merged sync of the mode and status items. Undo writes the snapshot back, and a resync
 * reloads SLP DHW data with the cache always treated as expired.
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
  using UtilsLite.Diagnostics;
  using UtilsLite.Extensions;
  using UtilsLite.Patterns;

  public abstract class SetSlpDhwModeAsyncOperationBase : AsyncOperationBase
    , IResyncableOperation
  {
    /// <summary>
    /// Requested mode, fixed at construction; its int value is what gets written both locally and
    /// to the server.
    /// </summary>
    private readonly eSlpOperMode m_newOperMode;

    /// <summary>
    /// Clone of the stored mode item taken in OnBeforeEnqueue; it is the comparison baseline, the
    /// template for the server write and the value Undo restores.
    /// </summary>
    private DataItem m_prevSlpOperativeMode;

    public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

    protected SetSlpDhwModeAsyncOperationBase(AppStateSnapshot appState
      , eSlpOperMode newMode) : base(_OperationId(newMode), appState)
    {
      m_newOperMode = newMode;
    }

    /// <summary>
    /// Gives each supported mode its own operation id, e.g. Green gives SetSlpGreenMode; any other
    /// mode throws here, before the constructor stores anything.
    /// </summary>
    private static eOperationId _OperationId(eSlpOperMode operMode)
    {
      switch (operMode)
      {
        case eSlpOperMode.Comfort:
          return eOperationId.SetSlpComfortMode;
        case eSlpOperMode.Green:
          return eOperationId.SetSlpGreenMode;
        case eSlpOperMode.Fast:
          return eOperationId.SetSlpFastMode;
        case eSlpOperMode.IMemory:
          return eOperationId.SetSlpIMemoryMode;

        case eSlpOperMode.HcHp:
          return eOperationId.SetSlpHcHpMode;
        default:
          throw new System.ArgumentOutOfRangeException("operMode");
      }
    }

    protected override async Task<IResultInfo<Null>> _DoRunAsync()
    {
      // Fails when OnBeforeEnqueue has not stored the snapshot, which every later step relies on.
      Check.That<Assertion>().WithId("160415111613").IsNotNull(m_prevSlpOperativeMode);

      // The enum's int is compared with the snapshot's Value cast to int; if the item already held
      // the requested mode, no server call is made and success is returned.
      if ((int)m_newOperMode == (int)m_prevSlpOperativeMode.Value)
      {
        // Nothing to do
        return ResultInfo.Success();
      }

      // Write data to server
      var setItems = new List<SetDataItem>() { SetDataItem.New(m_prevSlpOperativeMode, (int)m_newOperMode) };

      var result = await DataItemService.@_.SetItems(m_appState.AuthToken
        , m_appState.CurrentGatewayId
        , setItems
        , m_cancellationTokenSource.Token);

      // The server result is reduced to plain success or failure, with no payload.
      return result.Success ? ResultInfo.Success() : ResultInfo.Failure();
    }

    internal override void OnBeforeEnqueue()
    {
      var gatewayId = m_appState.CurrentGatewayId;

      DataItem mode = Database.@_.DataItems.Get(gatewayId, 0, eDataItemId.SlpDhwMode);

      // The clone is taken before the item is changed in place and written back, so the snapshot
      // keeps the old mode.
      m_prevSlpOperativeMode = mode.CloneMe();

      mode.Value = (int)m_newOperMode;

      Database.@_.DataItems.AddOrUpdate(mode);
    }

    internal override void OnAfterEnqueue()
    {
      // Get any pending synchronization operation and merge
      // This will only run when the operation is the one enqueued last
      var prevOps = RemoveFromQueue(eOperationId.SynchronizeData);

      // Sync operations removed from the queue are folded into this new one, so a single
      // SynchronizeData operation stays queued.
      var op = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
      foreach (var aprevSyncOp in prevOps.OfType<SynchronizeDataAsyncOperation>())
      {
        op = op.Merge(aprevSyncOp);
      }

      OperationQueue.@_.Enqueue(op);
    }

    private static IEnumerable<eDataItemId> _ItemsToSync
    {
      get
      {
        yield return eDataItemId.SlpDhwMode;

        // We need this item because the back-end sets subordinated values according to operative mode
        yield return eDataItemId.SlpDhwStatus;
      }
    }

    internal override void Undo()
    {
      // Restores the pre-change clone over the value written in OnBeforeEnqueue.
      Database.@_.DataItems.AddOrUpdate(m_prevSlpOperativeMode);
    }

    public override bool HasTargetZone
    {
      get { return false; }
    }

    Option<AsyncOperationBase> IResyncableOperation.CreateResyncOperation()
    {
      // Plant features for the current gateway are needed to build the reload operation.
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
