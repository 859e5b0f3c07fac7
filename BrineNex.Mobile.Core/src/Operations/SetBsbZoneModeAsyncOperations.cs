using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    /// <summary>
    /// Imposta zona in modalità "Confort".
    /// </summary>
    public class SetBsbZoneComfortAsyncOperation : SetBsbZoneModeAsyncOperationBase
    {
        /// <summary>
        /// Preset that only fixes the mode to Comfort; all behaviour lives in the base class.
        /// </summary>
        public SetBsbZoneComfortAsyncOperation(AppStateSnapshot appState)
            : base(appState, eBsbZoneMode.Comfort)
        {}
    }

    /// <summary>
    /// Imposta zona in modalità "Auto".
    /// </summary>
    public class SetBsbZoneAutoAsyncOperation : SetBsbZoneModeAsyncOperationBase
    {
        /// <summary>
        /// Preset that only fixes the mode to Auto; all behaviour lives in the base class.
        /// </summary>
        public SetBsbZoneAutoAsyncOperation(AppStateSnapshot appState)
            : base(appState, eBsbZoneMode.Auto)
        {}
    }
}
