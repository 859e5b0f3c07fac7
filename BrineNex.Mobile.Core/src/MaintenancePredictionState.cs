using System;

namespace BrineNex.Mobile.Core
{
    public class MaintenancePredictionState
    {
        public MaintenancePredictionState(bool isLowPressurePrediction, DateTime timeStamp)
        {
            IsLowPressurePrediction = isLowPressurePrediction;
            Timestamp = timeStamp;
        }

        /// <summary>
        /// Returns a new instance on each call: no prediction, with a default DateTime timestamp.
        /// </summary>
        public static MaintenancePredictionState Empty
        {
            get
            {
                return new MaintenancePredictionState(false, new DateTime());
            }
        }

        /// <summary>
        /// This property is True when a prediction coming from low pressure alert is done, False otherwise
        /// </summary>
        public bool IsLowPressurePrediction { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
