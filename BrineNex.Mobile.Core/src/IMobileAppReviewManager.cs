/*
 * Defines the events that can feed an app-review prompt and the manager contract. The contract
 * covers a rating request type, a correlation id, a hook for queued async operations, sign-out and
 * an EnsureInitialized call.
 */
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core {
    public enum eAppReviewEvents {
        None = 0,
        StopFromOperativeMode,
        StopFromTimeProg,
        StopFromPlantSettings,
        StopFromEditDay,
        AsyncOperation,
        AppLoaded,
        /// <summary>
        /// The implicit members run from None 0 to AppLoaded 6, so the explicit 7 continues the
        /// sequence without a gap. The explicit values through 20 keep these numbers fixed even if
        /// members are reordered.
        /// </summary>
        IneffectiveVisitCompleted = 7,
        OperativeModeCardManualModeCompleted = 8,
        PlantSettingsWorkflowCompleted = 9,
        PushOnHomeActivity = 10,
        REVIEW_EVENT_ACK = 11,
        REVIEW_EVENT_AN = 12,
        REVIEW_EVENT_AR = 13,
        REVIEW_EVENT_AS = 14,
        REVIEW_EVENT_IN = 15,
        REVIEW_EVENT_L1 = 16,
        REVIEW_EVENT_NOKNOW = 17,
        REVIEW_EVENT_NONE = 18,
        SlpEditDayActivityEditFinished = 19,
        TimeProgrammingCopyTemperatureCompleted = 20,
    }

    public interface IMobileAppReviewManager {
        eAppRatingType RequestType { get; set; }
        string CorrelationId { get; set; }
        void QueuedOperation(AsyncOperationBase operation);
        void SignOut();
        void EnsureInitialized();
    }
}
