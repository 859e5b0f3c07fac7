/*
 * Extension methods for ObservableProperty: tests on string, sequence and reference values that
 * accept a null property, a fluent entry point for computed properties, a toggle, and shortcuts
 * that post a UserMessage. The tests treat a null property like a null value, so they can run on
 * properties not yet created. Every write here goes through Value, so it is ignored on a computed
 * property and pulses only when the value really changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Reflection;

namespace UtilsLite.Patterns.Mvvm
{
    public static class ObservablePropertyHelper
    {
        #region String properties
        /// <summary>
        /// Value is null or Trim().Lenght() == 0</summary>
        public static bool IsNullOrBlank(this ObservableProperty<string> self, bool trim)
        {
            // A null property counts as blank; otherwise the value's own test decides, trimming
            // first when trim is true.
            return self != null ? self.Value.IsNullOrBlank(trim) : true;
        }

        /// <summary>
        /// Value is null or Trim().Lenght() == 0</summary>
        public static bool IsNullOrBlank(this ObservableProperty<string> self) 
        {
            return self.IsNullOrBlank(trim: true);
        }
        /// <summary>
        /// Value is not null and Trim().Lenght() > 0</summary>
        public static bool IsNotNullOrBlank(this ObservableProperty<string> self, bool trim)
        {
            // The negation of IsNullOrBlank, so a null property gives false.
            return self.IsNullOrBlank(trim).Not();
        }
        /// <summary>
        /// Value is not null and Trim().Lenght() > 0</summary>
        public static bool IsNotNullOrBlank(this ObservableProperty<string> self)
        {
            return self.IsNotNullOrBlank(trim: true);
        }
        #endregion

        #region IEnumerable<T> properties
        /// <summary>
        /// Value is null or empty</summary>
        public static bool IsNullOrEmpty<T>(this ObservableProperty<IEnumerable<T>> self)
        {
            // A null property counts as empty.
            return self != null ? self.Value.IsNullOrEmpty() : true;
        }
        #endregion

        #region Class properties
        /// <summary>
        /// Value is null</summary>
        public static bool IsNull<T>(this ObservableProperty<T> self) where T : class
        {
            // Limited to reference types; a null property counts as holding null.
            return self != null ? self.Value.IsNullReference() : true;
        }

        /// <summary>
        /// Value is not null</summary>
        public static bool IsNotNull<T>(this ObservableProperty<T> self) where T : class
        { 
            return self.IsNull().Not();
        }
        #endregion

        #region _Enumerable extensions_
        /// <summary>
        /// sth is null or Any()</summary>
        public static bool Any<T>(this ObservableProperty<IEnumerable<T>> self)
        {
            // A null property makes this true; otherwise it is true only when the sequence is
            // non-null and has elements.
            return self != null ?
            self.Value.IsNullOrEmpty().Not() : true;
        }
        #endregion

        /// <summary>Make property as a computable property based on 
        /// triggers. For example:
        /// Flag resulted from an expression
        /// "Flag = HasPosition || IsManual;"
        /// can be made as computable property like this:
        /// "Flag.Compute().DependsOn(HasPosition).DependsOn(IsManual).Apply(()=>HasPosition || IsManual);"
        /// </summary>
        public static ObservableProperty<T>.ComputablePropertyEvaluatorBuilder Compute<T>(
            this ObservableProperty<T> self)
        {
            // The returned builder needs at least one DependsOn before Apply, and its Apply
            // evaluates immediately.
            Check.That<PreCondition>()
                .WithId("170406143801")
                .IsNotNull(self);
            return new ObservableProperty<T>.ComputablePropertyEvaluatorBuilder(self);
        }

        public static ObservableProperty<bool> Toggle(
            this ObservableProperty<bool> self)
        {
            Check.That<PreCondition>()
                .WithId("170408121328")
                .IsNotNull(self);
            // On a computed property the write is ignored and the value stays as it was; self is
            // returned either way for chaining.
            self.Value = !self.Value;
            return self;
        }

        public static void SetEmptyIfNull(this ObservableProperty<string> self)
        {
            // Any non-null value, including an empty or blank one, is left as it is.
            if (self.Value == null)
            {
                self.Value = string.Empty;
            }
        }

        #region UserMessage extensions

        public static void Show(this ObservableProperty<UserMessage> self, string message)
        {
            Check.That<PreCondition>()
                .WithId("170414152053")
                .IsNotNull(self);

            // Each call assigns a new UserMessage. Whether Changed fires depends on _SetValue's
            // equality test against the previous message, and nothing happens on a computed
            // property.
            self.Value = new UserMessage(message);
        }

        public static void Show(this ObservableProperty<UserMessage> self, string message, string title)
        {
            Check.That<PreCondition>()
                .WithId("170414152053")
                .IsNotNull(self);

            self.Value = new UserMessage(message).WithTitle(title);
        }

        public static void Show(this ObservableProperty<UserMessage> self, string message, UserMessage.eIcon icon)
        {
            Check.That<PreCondition>()
                .WithId("170414152008")
                .IsNotNull(self);

            self.Value = new UserMessage(message).WithIcon(icon);
        }

        public static void Show(this ObservableProperty<UserMessage> self, string message, string title, UserMessage.eIcon icon)
        {
            Check.That<PreCondition>()
                .WithId("170414152008")
                .IsNotNull(self);

            self.Value = new UserMessage(message).WithTitle(title).WithIcon(icon);
        }

        public static void Show(this ObservableProperty<UserMessage> self, string message, UserMessage.eIcon icon, UserMessage.eStyle style)
        {
            Check.That<PreCondition>()
                .WithId("170414152022")
                .IsNotNull(self);

            self.Value = new UserMessage(message).WithIcon(icon).WithStyle(style);
        }

        public static void Show(this ObservableProperty<UserMessage> self, string message, string title, UserMessage.eIcon icon, UserMessage.eStyle style)
        {
            Check.That<PreCondition>()
                .WithId("170414152022")
                .IsNotNull(self);

            self.Value = new UserMessage(message).WithTitle(title).WithIcon(icon).WithStyle(style);
        }

        #endregion
    }
}
