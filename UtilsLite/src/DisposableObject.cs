using System;

namespace UtilsLite
{
    /// <summary>
    /// Dispose pattern: derived classes release in _DoDispose. Disposed turns true after the first
    /// Dispose has run _DoDispose(true).
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        public bool Disposed { get; private set; }

        ~DisposableObject()
        {
            _DoDispose(false);
        }

        public void Dispose()
        {
            _DoDispose(true);
            Disposed = true;
            GC.SuppressFinalize(this);
        }

        protected abstract void _DoDispose(bool disposing);
    }
}
