/*
 * Extension that fails a precondition when the enroller is null and otherwise calls its Enroll
 * method directly.
 */
namespace BrineNex.Mobile.Core.CloudMessages {
    using UtilsLite.Diagnostics;

    public static class CloudNotificationEnrollerHelper {
        public static void EnrollNowait(this ICloudNotificationEnroller self) {
            Check.That<PreCondition>().WithId("181207080032").IsNotNull(self);
            self.Enroll();
        }
    }
}
