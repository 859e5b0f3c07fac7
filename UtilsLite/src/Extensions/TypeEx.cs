/*
 * Extension methods that each put a thin layer over a System.Reflection or Activator call: a typed
 * cast, a recursion or a lookup table. Nothing is cached, so every call reflects again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UtilsLite.Extensions
{
    public static class TypeEx
    {
        public static IEnumerable<T> EnumerateCustomAttributes<T>(this MemberInfo self) where T : Attribute
        {
            // The true argument makes attributes inherited from base classes count too.
            return Enumerable.Cast<T>(self.GetCustomAttributes(typeof(T), true));
        }

        /// <summary>
        /// The literals of an enum type, in declaration order.
        /// </summary>
        public static IEnumerable<FieldInfo> GetEnumLiterals(this Type self)
        {
            // On an enum, the public static fields are exactly its literals; the instance field
            // value__ that holds the value is left out.
            return self.GetFields(BindingFlags.Public | BindingFlags.Static);
        }

        /// <summary>
        /// The name without namespace and generic arity, with the type arguments: "List&lt;Int32&gt;".
        /// </summary>
        public static string GetSimpleName(this Type self)
        {
            if (!self.IsGenericType)
            {
                return self.Name;
            }
            var name = self.Name;
            // A generic type's name carries its arity after a backtick, as in Dictionary`2; only
            // the text before the backtick is kept.
            var tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }
            // Arguments are named recursively, so Dictionary<string, List<int>> gives
            // "Dictionary<String, List<Int32>>", and an open List<> gives "List<T>".
            return name + "<" + string.Join(", ", self.GetGenericArguments().Select(x => x.GetSimpleName())) + ">";
        }

        /// <summary>
        /// Whether the type lists the interface among its interfaces; an interface does not list itself.
        /// </summary>
        public static bool ImplementsInterface<TInterface>(this Type self)
        {
            // GetInterfaces also lists the interfaces inherited from base types and from other
            // interfaces.
            return self.GetInterfaces().Contains(typeof(TInterface));
        }

        public static bool ImplementsInterface(this Type self, Type interfaceType)
        {
            return self.GetInterfaces().Contains(interfaceType);
        }

        public static T CreateInstance<T>(this Type self)
        {
            // Needs a public parameterless constructor, and the cast throws InvalidCastException
            // when the instance is not a T.
            return (T)Activator.CreateInstance(self);
        }

        public static Type ToType(this TypeCode self)
        {
            switch (self)
            {
                case TypeCode.Boolean: return typeof(bool);
                case TypeCode.Char: return typeof(char);
                case TypeCode.SByte: return typeof(sbyte);
                case TypeCode.Byte: return typeof(byte);
                case TypeCode.Int16: return typeof(short);
                case TypeCode.UInt16: return typeof(ushort);
                case TypeCode.Int32: return typeof(int);
                case TypeCode.UInt32: return typeof(uint);
                case TypeCode.Int64: return typeof(long);
                case TypeCode.UInt64: return typeof(ulong);
                case TypeCode.Single: return typeof(float);
                case TypeCode.Double: return typeof(double);
                case TypeCode.Decimal: return typeof(decimal);
                case TypeCode.DateTime: return typeof(DateTime);
                case TypeCode.String: return typeof(string);
                case TypeCode.DBNull: return typeof(DBNull);
                case TypeCode.Object: return typeof(object);
                // TypeCode.Empty and any unknown value give null.
                default: return null;
            }
        }
    }
}
