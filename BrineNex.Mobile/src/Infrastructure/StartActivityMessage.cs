/*
 * Defines base message types for activities; the start message wraps a non-null intent, and its
 * equality ignores that intent.
 */
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    #region activity messages
    public abstract class ActivityMessage
    {
        #region methods
        /// <summary>
        /// Type test on the concrete message, also true for subclasses of TMessage.
        /// </summary>
        public bool Is<TMessage>() where TMessage : ActivityMessage
        {
            return this is TMessage;
        }
        #endregion
    }

    public class StartActivityMessage : ActivityMessage
    {
        #region construction and destruction
        public StartActivityMessage(Android.Content.Intent intent)
        {
            // A null intent fails the precondition check tagged with this ID.
            Check.That<PreCondition>()
                .WithId("150422170353")
                .IsNotNull(intent);

            m_intent = intent;
        }
        #endregion

        #region properties
        public Android.Content.Intent Intent
        { get { return m_intent; } }
        #endregion

        #region overrides
        /// <summary>
        /// Hash and equality depend only on the type, so any two start messages compare equal
        /// whatever intent they carry.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as StartActivityMessage;
            return other != null;
        }
        #endregion

        #region data members
        private readonly Android.Content.Intent m_intent;
        #endregion
    }

    #endregion
}
