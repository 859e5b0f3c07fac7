using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core {
    /// <summary>
    /// None is zero so that a default value means no event.
    /// </summary>
    public enum eAppReviewEvents {
        None = 0,
        StopFromOperativeMode,
        StopFromTimeProg,
        StopFromPlantSettings,
        StopFromEditDay,
        AsyncOperation,
        AppLoaded
    }

    public interface IMobileAppReviewManager {
        eAppRatingType RequestType { get; set; }
        string CorrelationId { get; set; }
        /// <summary>
        /// Receives queued operations that may count toward a review prompt.
        /// </summary>
        void QueuedOperation(AsyncOperationBase operation);
        void SignOut();
        /// <summary>
        /// Must be called before the manager is used.
        /// </summary>
        void EnsureInitialized();
    }
}
