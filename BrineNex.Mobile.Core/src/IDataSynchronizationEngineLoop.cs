using System;

namespace BrineNex.Mobile.Core
{
    /// <summary>
    /// A synchronization loop with a Run entry point; as an IDisposable, its owner is responsible
    /// for disposing it.
    /// </summary>
    public interface IDataSynchronizationEngineLoop : IDisposable
    {
        void Run();
    }
}
