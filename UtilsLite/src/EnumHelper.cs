/*
 * Gives fast name-to-value lookup, parsing, bit tests and listings for enum types, with tables
 * built either from precomputed registrations or by reflection. A code generator writes a Load
 * method that calls Register once per public enum, filling a shared map with a TypeInfo holding
 * named values, a flags marker and an out-of-range marker value. When EnumHelper<T> is first
 * touched for some T, its static constructor takes that type's TypeInfo from the map if present,
 * or reflects over the enum otherwise. The map exists only after a factory is set on MapFactory,
 * and registrations affect a type only if they happen before EnumHelper<T> for it is first used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    /// <summary>
    /// This class serves as documentation for the static reverse mapping auto-generated class.
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// Created by the MapFactory change handler, so it stays null until a factory value is
        /// assigned.
        /// </summary>
        protected static IConcurrentMap<Type, TypeInfo> ms_map;

        public static SettableOnce<IConcurrentMapFactory> MapFactory;

        public static readonly TypeInfo.StringComparer Comparer;

        static EnumHelper()
        {
            MapFactory = new SettableOnce<IConcurrentMapFactory>();
            Comparer = new TypeInfo.StringComparer();
            // Setting the factory value replaces the map with a new empty one.
            MapFactory.Changed += (sender, ev) => ms_map = MapFactory.Value.Create<Type, TypeInfo>();
        }

        /// <summary>
        /// Records a precomputed TypeInfo for an enum type; the postcondition requires the add to
        /// report success, so a second registration of the same type fails the check.
        /// </summary>
        public static void Register(Type type, TypeInfo typeInfo)
        {
            Check.That<PreCondition>()
                .WithId("191116150237").IsNotNull(type)
                .WithId("191116150251").IsNotNull(typeInfo);

            var ret = ms_map.TryAdd(type, typeInfo);
            Check.That<PostCondition>().WithId("191116150307").IsTrue(ret);
        }

        /// <summary>
        /// Emits C# source into output: a namespace holding a class with a Load method whose body
        /// registers every public enum of the given assemblies, and returns the suggested file
        /// name, such as EnumHelperLoader.cs.
        /// </summary>
        public static string GenerateCsharpCode(IEnumerable<Assembly> assemblies, ICollection<string> output, string @namespace, string className = "EnumHelperLoader")
        {
            Check.That<PreCondition>()
                .WithId("191117142650").IsNotNullOrEmpty(assemblies)
                .WithId("191117143109").IsNotNullOrEmpty(@namespace)
                .WithId("191117151548").IsNotNullOrEmpty(className, true);

            var helper = new CsharpCodeHelper(output);

            using (helper.BeginNamespace(@namespace))
            {
                using (helper.BeginClass(className, true))
                {
                    using (helper.BeginScope("public static void Load()", false))
                    {
                        // Assemblies and, below, enum types are ordered by full name so repeated
                        // runs emit identical text.
                        foreach (var assembly in assemblies.OrderBy(x => x.FullName))
                        {
                            _GenerateCsharpCode(assembly, helper);
                        }
                    }
                }
            }

            return className + ".cs";
        }

        private static void _GenerateCsharpCode(Assembly assembly,
                                                CsharpCodeHelper helper)
        {
            var enumTypes = assembly.GetTypes()
                                    .Where(x => x.IsEnum && x.IsPublic)
                                    .ToArray();

            foreach (var enumType in enumTypes.OrderBy(x => x.FullName))
            {
                // Each enum's lines go in their own brace block so every block can redeclare its
                // local list variable.
                using(helper.BeginScope("", false))
                {
                    _GenerateCsharpCode(enumType, helper);
                }
            }
        }

        /// <summary>
        /// Emits the statements for one enum: a list of value-name pairs, then a Register call
        /// carrying the flags marker and a computed out-of-range value.
        /// </summary>
        private static void _GenerateCsharpCode(Type enumType,
                                                CsharpCodeHelper helper)
        {
            Check.That<PreCondition>()
                .WithId("191116160231").IsNotNull(enumType)
                .WithId("191116160143").IsTrue(enumType.IsEnum)
                .WithId("191116162058").IsNotNull(helper);

            var isFlag = enumType.EnumerateCustomAttributes<FlagsAttribute>().Any();
            var fields = enumType.GetEnumLiterals().ToArray();
            helper.WriteLine(string.Format("var list = new List<Pair<object, string>>({0});", fields.Length));

            // Collects the numeric values as long to pick a marker that no named value uses.
            var set = new HashSet<long>();

            foreach (var field in fields)
            {
                var raw_value = field.GetValue(null);
                set.Add((long)Convert.ChangeType(raw_value, typeof(long), CultureInfo.CurrentCulture));
                helper.WriteLine("list.Add(new Pair<object, string>(" + enumType.FullName + "." + field.Name + ", \"" + field.Name + "\"));");
            }

            // The marker is 0 unless 0 is taken; then it is -1 for signed types, or max+1 when the
            // type is unsigned or -1 is taken, so {A=0,B=1,C=2} in int gives -1 and in byte gives
            // 3.
            var invalid = 0L;
            if(set.Contains(invalid))
            {
                var underlying = Enum.GetUnderlyingType(enumType);
                if(underlying == typeof (byte) || underlying == typeof (ushort) || underlying == typeof (uint) || underlying == typeof (ulong) || set.Contains(-1))
                    invalid = set.Max() + 1;
                else
                    invalid = -1;
            }

            // The emitted call stores each value with its declared field name and passes the marker as
            // a cast literal, such as (Ns.Color)(-1).
            helper.WriteLine(string.Format("EnumHelper.Register(typeof({0}), new EnumHelper.TypeInfo({1}, list.ToArray(), ({2})({3})));",
                             enumType.FullName,
                             isFlag.ToString().ToLower(),
                             enumType.FullName,
                             invalid));
        }

        /// <summary>
        /// Holds the precomputed data for one enum with values boxed as object, so one class serves
        /// every enum type; the generic accessors unbox to T.
        /// </summary>
        public class TypeInfo
        {
            /// <summary>
            /// Compares names case-insensitively with null treated as empty; hashing lowercases so
            /// names differing only in case land in the same bucket.
            /// </summary>
            public class StringComparer : IEqualityComparer<string>
            {
                public bool Equals(string x, string y)
                {
                    return StringEx.EmptyIfNull(x).CaseInsensitiveEquals(StringEx.EmptyIfNull(y));
                }

                public int GetHashCode(string obj)
                {
                    return StringEx.EmptyIfNull(obj).ToLowerInvariant().GetHashCode();
                }
            }

            private readonly bool m_isFlag;
            private readonly IList<Pair<object, string>> m_namedValues;
            private readonly object m_invalid;
            private readonly int m_count;

            public TypeInfo(bool isFlag, IList<Pair<object, string>> namedValues, object invalid)
            {
                m_isFlag = isFlag;
                m_namedValues = namedValues;
                m_invalid = invalid;
                // Count is taken once here, so later changes to the passed list do not change it.
                m_count = namedValues.Count;
            }

            public int Count { get { return m_count; } }

            public bool IsFlag { get { return m_isFlag; } }

            public T Invalid<T>()
            {
                // Unboxing throws InvalidCastException when T is not the enum type the marker was
                // boxed as.
                return (T)m_invalid;
            }

            public IEnumerable<Pair<T, string>> NamedValues<T>()
            {
                // Rebuilds pairs on each enumeration, casting each boxed value to T.
                return m_namedValues.Select(x => new Pair<T, string>((T)x.First, x.Second.ToString()));
            }
        }
    }

    /// <summary>
    /// This class provides helpers for enums:
    /// - Parse safety using everything (enum value, string, TCase to TCase transactions)
    /// - Generate a dump of the enum
    /// - Test if an enum is a flag
    /// - access to the enum's values
    /// </summary>
    /// <typeparam name="T">The enum type</typeparam>
    public class EnumHelper<T> : EnumHelper
        where T : struct, IComparable
    {
        /// <summary>
        /// Whether T carries FlagsAttribute; it switches Parse and TryParse to Enum.Parse so
        /// combined names are accepted.
        /// </summary>
        static readonly bool ms_isFlag;
        private static readonly ExceptionManagerProxy ms_exceptionManager;
        private static readonly List<Pair<T, string>> ms_allNamedValues;
        private static readonly T ms_invalid;
        private static readonly TypeCode ms_typeCode;


        /// <summary>
        /// Maps both each name and the decimal text of its value to the value, using the
        /// case-insensitive comparer, so Red=1 can be found by "red" or "1".
        /// </summary>
        private static readonly Dictionary<string, T> ms_reverseMap;
        /// <summary>
        /// Distinct values only, so names sharing a number collapse to one entry.
        /// </summary>
        private static readonly Lazy<HashSet<T>> ms_set;

        static EnumHelper()
        {
            ms_exceptionManager = new ExceptionManagerProxy(typeof(EnumHelper<T>));

            // Boxing default(T) as IConvertible yields the enum's underlying type code, used later
            // to convert plain numbers into T.
            ms_typeCode = ((IConvertible)(object)default(T)).GetTypeCode();

            var enumType = typeof(T);
            Check.That<PreCondition>().WithId("710101000115").IsTrue(enumType.IsEnum);

            var type_info = Option<TypeInfo>.None;

            // Without a map no registration can exist, so the reflection branch runs.
            if (ms_map != null)
                type_info = ms_map.Get(enumType);

            if (type_info.IsDefined)
            {
                var info = type_info.Value;

                ms_allNamedValues = new List<Pair<T, string>>(info.Count);
                ms_isFlag = info.IsFlag;

                ms_allNamedValues.AddRange(info.NamedValues<T>());
                ms_invalid = info.Invalid<T>();

                ms_reverseMap = new Dictionary<string, T>(ms_allNamedValues.Count * 2, Comparer);

                // Left lazy because this branch does not need the distinct set until Contains,
                // Values or Dump runs.
                ms_set = new Lazy<HashSet<T>>(() => EnumerableEx.ToHashSet(ms_allNamedValues.Select(x => x.First)));
            }
            else // Runtime static initializer
            {
                ms_isFlag = enumType.EnumerateCustomAttributes<FlagsAttribute>().Any();

                var fields = enumType.GetEnumLiterals().ToArray();
                ms_allNamedValues = new List<Pair<T, string>>();

                foreach (var f in fields)
                {
                    var value = (T)f.GetValue(null);
                    ms_allNamedValues.Add(new Pair<T, string>(value, f.Name));
                }

                ms_reverseMap = new Dictionary<string, T>(ms_allNamedValues.Count * 2, Comparer);

                ms_set = new Lazy<HashSet<T>>(() => EnumerableEx.ToHashSet(ms_allNamedValues.Select(x => x.First)));

                // Forces the lazy set at once because the marker choice below needs the distinct
                // numeric values.
                var values = EnumerableEx.ToHashSet(ms_set.Value.Select(x => Convert.ToInt64(x)));
                var invalid = 0L;
                if(values.Contains(invalid))
                {
                    var underlying = Enum.GetUnderlyingType(enumType);
                    if(underlying == typeof (byte) || underlying == typeof (ushort) || underlying == typeof (uint) || underlying == typeof (ulong) || values.Contains(-1))
                        invalid = values.Max() + 1;
                    else
                        invalid = -1;
                }

                // Converts the long marker into the underlying type; when that fails, for instance
                // 256 for a byte enum using 0 to 255, the error is ignored and the marker becomes
                // default(T).
                _TryChangeType(invalid, out ms_invalid);
            }

            // Both branches fill the reverse map here; a later pair with the same key overwrites
            // an earlier one.
            foreach (var pair in ms_allNamedValues)
            {
                ms_reverseMap[pair.Second] = pair.First;
                ms_reverseMap[Convert.ToInt64(pair.First).ToString()] = pair.First;
            }
        }

        //
        // Parsing helpers
        //
        private static bool _TryChangeType(object value, out T result)
        {
            try
            {
                var converted = Convert.ChangeType(value, ms_typeCode.ToType(), CultureInfo.CurrentCulture);

                Check.That<Assertion>().WithId("710102000125").IsNotNull(converted);

                result = (T)converted;
                return true;
            }
            catch (Exception e)
            {
                ms_exceptionManager.ManageWith<IgnorePolicy>(e);
            }

            result = default(T);
            return false;
        }

        /// <summary>
        /// Goes through the other enum's ToString, so matching is by name, or by number when that
        /// value has no name.
        /// </summary>
        public static T Parse<TOtherEnum>(TOtherEnum value)
            where TOtherEnum : struct, IComparable, IFormattable
        {
            return Parse(value.ToString());
        }

        public static T ParseOrInvalid<TOtherEnum>(TOtherEnum value)
            where TOtherEnum : struct, IComparable, IFormattable
        {
            return ParseOrInvalid(value.ToString());
        }

        public static T ParseOrDefault<TOtherEnum>(TOtherEnum value, T defaultValue)
            where TOtherEnum : struct, IComparable, IFormattable
        {
            return ParseOrDefault(value.ToString(), defaultValue);
        }

        public static bool TryParse<TOtherEnum>(TOtherEnum value, out T result)
            where TOtherEnum : struct, IComparable, IFormattable
        {
            return TryParse(value.ToString(), out result);
        }

        /// <summary>
        /// For non-flags enums the dictionary indexer throws KeyNotFoundException on an unknown
        /// string; for flags enums Enum.Parse ignores case and throws on bad input.
        /// </summary>
        public static T Parse(string value)
        {
            if (ms_isFlag)
                return (T)Enum.Parse(typeof(T), value, true);

            return ms_reverseMap[value];
        }

        /// <summary>
        /// Falls back to the out-of-range marker, letting callers tell a failed parse from any real
        /// value.
        /// </summary>
        public static T ParseOrInvalid(string value)
        {
            return ParseOrDefault(value, Invalid);
        }

        public static T ParseOrDefault(string value, T defaultValue)
        {
            T result;
            if (TryParse(value, out result))
                return result;

            return defaultValue;
        }

        /// <summary>
        /// Null or blank input gives false with default(T); a failed flags parse has its exception
        /// ignored and also ends with false.
        /// </summary>
        public static bool TryParse(string value, out T result)
        {
            if (!value.IsNullOrBlank(true))
            {
                if (ms_isFlag)
                {
                    try
                    {
                        result = (T)Enum.Parse(typeof(T), value, true);
                        return true;
                    }
                    catch (Exception e)
                    {
                        ms_exceptionManager.ManageWith<IgnorePolicy>(e);
                    }
                }
                else
                    return ms_reverseMap.TryGetValue(value, out result);
            }

            result = default(T);
            return false;
        }

        public static bool Contains(T value)
        {
            return ms_set.Value.Contains(value);
        }

        /// <summary>
        /// Builds a new ascending array of distinct values on each read.
        /// </summary>
        public static IList<T> Values
        {
            get
            {
                return ms_set
                    .Value
                    .OrderBy(x => x)
                    .ToArray();
            }
        }

        public static ReadOnlyCollection<Pair<T, string>> NamedValues
        {
            get
            {
                return ms_allNamedValues.AsReadOnly();
            }
        }

        public static T Invalid
        {
            get
            {
                return ms_invalid;
            }
        }

        /// <summary>
        /// Only works with flags enums.
        /// </summary>
        /// <param name="bits">The bitset your are testing for set in the enumValue</param>
        /// <returns>true if the given enum value have all the bits in "bits" set.</returns>
        public static bool HasBitSet(T enumValue, T bits)
        {
            Check.That<PreCondition>().WithId("710102000127").IsTrue(ms_isFlag);

            var value = Convert.ToDecimal(enumValue);
            var bitset = Convert.ToDecimal(bits);

            if(value < 0 || bitset < 0)
                return ((long)value & (long)bitset) == bitset;
            
            return ((ulong)value & (ulong)bitset) == bitset;
        }

        /// <summary>
        /// Renders the type as C#-like enum text, one line per distinct value in ascending order as
        /// name = number, such as "  Red = 1,".
        /// </summary>
        public static string Dump()
        {
            StringBuilder b = new StringBuilder();
            var name = typeof(T).GetSimpleName();
            b.AppendLine("public enum " + name);
            b.AppendLine("{");

            foreach (var value in ms_set.Value.OrderBy(x => x))
            {
                var n = (long)Convert.ChangeType(value, typeof(long), CultureInfo.CurrentCulture);
                b.AppendLine("  {0} = {1},".FormatMe(value.ToString(), n));
            }

            b.AppendLine("}");

            return b.ToString();
        }
    }
}
