using System;

namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// An entity that can be locked against refreshes until a given UTC time.
    /// </summary>
    /// <seealso cref="LockableHelper"/>
    public interface ILockable
    {
        bool RequestingLock { get; set; }

        DateTime LockedUntil { get; set; }
    }
}
