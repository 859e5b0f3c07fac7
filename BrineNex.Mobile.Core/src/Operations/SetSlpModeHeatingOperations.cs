/*
 * Concrete operations that each bind one fixed mode value and pass it with the app state to a base
 * class: four set an SLP DHW operating mode through SetSlpDhwModeAsyncOperationBase, and two
 * choose Manual or Program through SetSlpModeAsyncOperationBase.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    /// <summary>
    /// All behaviour is inherited; this type only binds eSlpOperMode.Comfort.
    /// </summary>
    public class SetSlpDhwComfortAsyncOperation : SetSlpDhwModeAsyncOperationBase
    {
        public SetSlpDhwComfortAsyncOperation(AppStateSnapshot appState)
            : base(appState, eSlpOperMode.Comfort)
        { }
    }

    public class SetSlpDhwFastAsyncOperation : SetSlpDhwModeAsyncOperationBase
    {
        public SetSlpDhwFastAsyncOperation(AppStateSnapshot appState)
            : base(appState, eSlpOperMode.Fast)
        { }
    }

    /// <summary>
    /// Inherits everything from SetSlpModeAsyncOperationBase and only binds
    /// eSlpManualOrProgram.Manual.
    /// </summary>
    public class SetSlpModeManualAsyncOperation : SetSlpModeAsyncOperationBase
    {
        public SetSlpModeManualAsyncOperation(AppStateSnapshot appState)
            : base(appState, eSlpManualOrProgram.Manual)
        { }
    }

    public class SetSlpModeProgramAsyncOperation : SetSlpModeAsyncOperationBase
    {
        public SetSlpModeProgramAsyncOperation(AppStateSnapshot appState)
            : base(appState, eSlpManualOrProgram.Program)
        { }
    }

    public class SetSlpDhwGreenAsyncOperation : SetSlpDhwModeAsyncOperationBase
    {
        public SetSlpDhwGreenAsyncOperation(AppStateSnapshot appState)
            : base(appState, eSlpOperMode.Green)
        { }
    }

    /// <summary>
    /// Like its siblings, it adds no logic and only binds eSlpOperMode.IMemory.
    /// </summary>
    public class SetSlpDhwIMemoryAsyncOperation : SetSlpDhwModeAsyncOperationBase
    {
        public SetSlpDhwIMemoryAsyncOperation(AppStateSnapshot appState)
            : base(appState, eSlpOperMode.IMemory)
        { }
    }
}
