/*
 * Marks an ILockable object as requesting a lock until a time computed from an injectable clock.
 */
namespace BrineNex.Mobile.Entities
{
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Patterns;

    public static class LockableHelper
    {
        /// <summary>
        /// Injectable so that the time source can be replaced, for example with a fixed clock.
        /// </summary>
        public static readonly Injectable<IClock> Clock = new Injectable<IClock>();

        /// <summary>
        /// Sets both fields on the object itself and returns it for chaining; with the default 5
        /// seconds and a time of 12:00:00 UTC, LockedUntil becomes 12:00:05.
        /// </summary>
        public static T Lock<T>(this T self, double seconds = 5d) where T : ILockable
        {
            Check.That<PreCondition>()
                .WithId("191128161815").IsNotNull(self);
            
            var lockedUntil = Clock._.UtcNow.AddSeconds(seconds);
            self.RequestingLock = true;
            self.LockedUntil = lockedUntil;
            return self;
        }
    }
}
