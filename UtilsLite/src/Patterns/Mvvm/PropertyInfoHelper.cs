/*
 * Reflection tests that sort a view model's properties by declared type, telling commands apart
 * from observable properties.
 */
using System;
using System.Reflection;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite.Patterns.Mvvm
{
    internal static class PropertyInfoHelper 
    {
        internal static bool IsMvvmCommand(this PropertyInfo self)
        {
            Check.That<PreCondition>()
                .WithId("170403131849")
                .IsNotNull(self);

            Type type = self.PropertyType;

            // The interface type itself is accepted as well as types that implement it, so a
            // property declared as IMvvmCommandBase counts.
            if (type == typeof(IMvvmCommandBase) ||
                type.ImplementsInterface<IMvvmCommandBase>())
            {
                return true;
            }
            return false;
        }

        internal static bool IsObservableProperty(this PropertyInfo self)
        {
            Check.That<PreCondition>()
                .WithId("170403132114")
                .IsNotNull(self);

            if (self.PropertyType.ImplementsInterface<IObservableProperty>())
            {
                return true;
            }

            return false;
        }
    }
}
