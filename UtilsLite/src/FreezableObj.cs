using System;

namespace UtilsLite
{
    /// <summary>
    /// An object that can be made read-only once; changes after that throw.
    /// </summary>
    public abstract class FreezableObj : IFreezableObj
    {
        private volatile bool m_isFrozen;

        public bool IsFrozen
        {
            get { return m_isFrozen; }
        }

        public IFreezableObj Freeze()
        {
            m_isFrozen = true;
            return this;
        }

        protected void _CheckNotFrozen()
        {
            if (m_isFrozen)
            {
                throw new InvalidOperationException(GetType().Name + " is frozen");
            }
        }
    }
}
