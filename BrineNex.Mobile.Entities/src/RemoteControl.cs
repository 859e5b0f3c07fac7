/*
 * Tracks a gateway's remote-control state as an entity keyed by GatewayId, with request and expiry
 * times. IsSpecified gates every status check. A specified record with no expiry counts as
 * pending; one whose remaining time is above zero counts as active. Remaining time is computed
 * against an injected clock's UTC time, so ExpiresOn is expected in UTC.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class RemoteControl : IEntity, IValidatable
    {
        #region Properties

        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public DateTime LastUpdate { get; set; }

        public string GatewayId { get; set; }

        public DateTime? ExpiresOn { get; set; }

        public DateTime? RequestedOn { get; set; }

        public bool IsSpecified { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Depends only on IsSpecified and on whether ExpiresOn is null, not on the clock.
        /// </summary>
        public bool IsPending()
        {
            if(!IsSpecified)
            {
                return false;
            }

            return ExpiresOn == null;
        }

        public bool IsPendingOrActive(IClock clock)
        {
            return IsPending() || IsActive(clock);
        }

        /// <summary>
        /// Fluent setter: changes this instance and returns the same instance, not a copy.
        /// </summary>
        public RemoteControl WithExpiresOn(DateTime? value)
        {
            ExpiresOn = value;
            return this;
        }

        public RemoteControl WithRequestedOn(DateTime? value)
        {
            RequestedOn = value;
            return this;
        }

        /// <summary>
        /// A record with no ExpiresOn is never active, because RemaningTime returns zero for it.
        /// </summary>
        public bool IsActive(IClock clock)
        {
            if(!IsSpecified)
            {
                return false;
            }

            if(RemaningTime(clock) <= TimeSpan.Zero)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Past expiry gives zero. Under a minute rounds up, so 30 seconds shows as 1 minute and
        /// the control stays active until it expires. Otherwise it rounds to the nearest minute, so
        /// 100 seconds gives 2 minutes.
        /// </summary>
        public TimeSpan RemaningTime(IClock clock)
        {
            if(!ExpiresOn.HasValue)
            {
                return TimeSpan.Zero;
            }

            var remaining = ExpiresOn.Value.Subtract(clock.UtcNow);
            if(remaining < TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }

            if(remaining.TotalSeconds < 60)
            {
                return remaining.RoundToMinutes(1, eRoundMode.Ceiling);
            }

            return remaining.RoundToMinutes(1, eRoundMode.Nearest);
        }

        /// <summary>
        /// Only the key is checked; the dates and IsSpecified may hold any combination.
        /// </summary>
        public void Validate()
        {
            Check.That<Invariant>().WithId("200713112631").IsNotNullOrEmpty(GatewayId);
        }

        #endregion Methods
    }
}
