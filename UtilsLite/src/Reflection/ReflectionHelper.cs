using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UtilsLite.Diagnostics;

namespace UtilsLite.Reflection
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// The properties of type, with the given binding flags, that the filter accepts.
        /// </summary>
        public static IList<PropertyInfoWrapper> Properties(Type type, BindingFlags flags, Func<PropertyInfo, bool> filter)
        {
            Check.That<PreCondition>().IsNotNull(type).IsNotNull(filter);

            return type.GetProperties(flags)
                       .Where(x => x.GetIndexParameters().Length == 0 && filter(x))
                       .Select(x => new PropertyInfoWrapper(x))
                       .ToList();
        }

        /// <summary>
        /// The public instance properties of type that the filter accepts.
        /// </summary>
        public static IList<PropertyInfoWrapper> Properties(Type type, Func<PropertyInfo, bool> filter)
        {
            return Properties(type, BindingFlags.Public | BindingFlags.Instance, filter);
        }

        /// <summary>
        /// The name of the property the expression reads, as in x => x.Name; self is not read and may
        /// be null.
        /// </summary>
        public static string PropertyName<T, TResult>(this T self, Expression<Func<T, TResult>> expression)
        {
            Check.That<PreCondition>().IsNotNull(expression);

            var body = expression.Body;
            if (body.NodeType == ExpressionType.Convert || body.NodeType == ExpressionType.ConvertChecked)
            {
                body = ((UnaryExpression)body).Operand;
            }
            Check.That<PreCondition>().IsTrue(body.NodeType == ExpressionType.MemberAccess, "Not a property expression: " + expression);

            var member = ((MemberExpression)body).Member;
            Check.That<PreCondition>().IsTrue(member is PropertyInfo, member.Name + " is not a property");
            return member.Name;
        }
    }
}
