/*
 * Base for check kinds. Each check either returns the same instance, so calls chain, or fails
 * through _Fail. _Fail builds a message, gives the exception from the subclass's _CreateException
 * to Check.RaiseCheckFailed, and then throws it. An optional id set by WithId labels failure
 * messages. The id is instance state and stays in place until ResetId clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// One kind of check (precondition, assertion...). Each method returns this instance, so
    /// checks chain; a failed check raises Check.CheckFailed and throws.
    /// </summary>
    public abstract class CheckType
    {
        /// <summary>
        /// Stays set across later checks until ResetId, so one WithId call labels every later
        /// failure of this instance.
        /// </summary>
        private string m_id;

        public string Id
        {
            get { return m_id; }
        }

        internal void ResetId()
        {
            m_id = null;
        }

        public CheckType WithId(string id)
        {
            m_id = id;
            return this;
        }

        /// <summary>
        /// The exception thrown when a check of this kind fails.
        /// </summary>
        protected abstract Exception _CreateException(string message);

        /// <summary>
        /// Never returns normally. The CheckType return type lets callers use it inside a
        /// conditional expression. For example, an Assertion with id "x" failing IsTrue with no
        /// message gives "Assertion failed [x]: condition is false".
        /// </summary>
        private CheckType _Fail(string what, string msg)
        {
            var text = GetType().Name + " failed";
            if (m_id != null) text += " [" + m_id + "]";
            // A null or empty msg falls back to the built-in description.
            text += ": " + (string.IsNullOrEmpty(msg) ? what : msg);
            var exception = _CreateException(text);
            // Listeners are told before the throw, so they see the failure even if a caller
            // catches it.
            Check.RaiseCheckFailed(exception);
            throw exception;
        }

        [AssertionMethod]
        public CheckType IsTrue([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition)
        {
            // The (string) cast selects the string overload instead of the Func<string> one.
            return IsTrue(condition, (string)null);
        }

        [AssertionMethod]
        public CheckType IsTrue([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string msg)
        {
            return condition ? this : _Fail("condition is false", msg);
        }

        /// <summary>
        /// The message is built only when the check fails.
        /// </summary>
        public CheckType IsTrue(bool condition, Func<string> msg)
        {
            return condition ? this : _Fail("condition is false", msg());
        }

        public CheckType IsTrue<T>(T value, Func<T, bool> predicate)
        {
            // The value is inserted into the message, and a null value shows as nothing.
            return predicate(value) ? this : _Fail("predicate is false for " + value, null);
        }

        [AssertionMethod]
        public CheckType IsNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj)
        {
            return IsNotNull(obj, null);
        }

        [AssertionMethod]
        public CheckType IsNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj, string msg)
        {
            // For a non-nullable value type T, the comparison is always true, so the check passes.
            return (obj != null) ? this : _Fail(typeof(T).Name + " is null", msg);
        }

        public CheckType IsNotNullOrEmpty(string value)
        {
            return IsNotNullOrEmpty(value, false);
        }

        /// <summary>
        /// With trim, a string of only white space counts as empty.
        /// </summary>
        public CheckType IsNotNullOrEmpty(string value, bool trim)
        {
            return IsNotNullOrEmpty(value, trim, null);
        }

        public CheckType IsNotNullOrEmpty(string value, bool trim, string msg)
        {
            // With trim set, "  " fails, and without it "  " passes.
            var empty = trim ? string.IsNullOrWhiteSpace(value) : string.IsNullOrEmpty(value);
            return empty ? _Fail("string is null or empty", msg) : this;
        }

        public CheckType IsNotNullOrEmpty<T>(IEnumerable<T> items)
        {
            return IsNotNullOrEmpty(items, null);
        }

        public CheckType IsNotNullOrEmpty<T>(IEnumerable<T> items, string msg)
        {
            // Any() reads at most one element, but a sequence that can be read only once loses it.
            return (items == null || !items.Any()) ? _Fail("sequence is null or empty", msg) : this;
        }

        public CheckType IsValidIndex(int index, ICollection collection)
        {
            // A null collection fails too, and the valid range is 0 through Count - 1.
            return (collection != null && index >= 0 && index < collection.Count)
                ? this
                : _Fail("index " + index + " is out of range", null);
        }

        public CheckType IsInstanceOf<T>(object obj)
        {
            // A null obj always fails, since null is not an instance of any type.
            return (obj is T) ? this : _Fail("object is not a " + typeof(T).Name, null);
        }
    }
}
