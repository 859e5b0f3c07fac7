/*
 * Wraps the values of an enum type in named objects kept in two static registries, one keyed by
 * value and one by name, so that values beyond the declared members can be added at run time. The
 * static constructor checks that TEnum is an enum, records whether it carries FlagsAttribute, and
 * registers every declared named value through TryAdd. Clear later removes the values that are not
 * declared members, and Freeze makes both Clear and TryAdd fail their preconditions. For flags
 * enums, FromFlags, AsFlags, the | operator and parsing split and join values bit by bit and keep
 * only the bits found in the registry. Implicit conversions from enum values go through Create,
 * those from short, int and long go through TryParse, and other conversions turn an instance back
 * into the enum value or its integer forms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    public class DynEnum<TEnum> : DynEnum, IComparable, IComparable<DynEnum<TEnum>>
        where TEnum : struct, IComparable, IFormattable, IConvertible
    {
        #region Fields
        /// <summary>
        /// Registry by value, and its instance is also the single lock for both maps. The first
        /// entry added for a value is kept.
        /// </summary>
        private static readonly Dictionary<TEnum, DynEnum<TEnum>> ms_map = new Dictionary<TEnum, DynEnum<TEnum>>();
        /// <summary>
        /// Registry by exact name. If TryAdd runs twice for one value under different names, this
        /// map reaches the second instance by its own name while ms_map keeps the first.
        /// </summary>
        private static readonly Dictionary<string, DynEnum<TEnum>> ms_reverseMap = new Dictionary<string, DynEnum<TEnum>>();
        /// <summary>
        /// Set once in the static constructor from the FlagsAttribute check.
        /// </summary>
        private static readonly bool ms_isFlags;
        /// <summary>
        /// Set by Freeze and never reset by this class.
        /// </summary>
        private static bool ms_frozen;
        private readonly TEnum m_value;
        private readonly string m_name;
        private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof (DynEnum<TEnum>));
        #endregion

        #region Construction
        static DynEnum ()
        {
            // Generic constraints alone still admit structs such as int, so any non-enum TEnum
            // fails here on first use.
            Check.That<PreCondition> ().WithId ("710102000105").IsTrue (typeof (TEnum).IsEnum);

            ms_isFlags = typeof (TEnum).EnumerateCustomAttributes<FlagsAttribute> ().Any ();

            foreach (var value in EnumHelper<TEnum>.NamedValues)
            {
                // Declared members are registered first, so they win over later TryAdd calls with
                // the same value or name. For a flags enum, a declared member that is neither zero
                // nor in ms_powersOfTwo, such as a combined member, is refused by TryAdd and stays
                // unregistered.
                TryAdd (value.First, value.Second);
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Instances are built only by TryAdd, FromFlags and Create.
        /// </summary>
        private DynEnum (TEnum value, string name)
        {
            Check.That<PreCondition> ().WithId ("710102000106").IsNotNull (name);

            m_value = value;
            m_name = name;
        }
        #endregion

        #region Private
        private static TEnum _ToEnum (decimal value)
        {
            // Goes through the invariant text, so 5m becomes "5" before ConvertTo turns it into
            // the enum value.
            return value.ToString (CultureInfo.InvariantCulture).ConvertTo<TEnum> ();
        }

        private static DynEnum<TEnum> _TryParseFlags (string text)
        {
            decimal value;
            // Plain numeric text such as "5" goes to Create, which splits the value into
            // registered bits instead of looking it up by name.
            if (text.TryConvertTo (out value))
            {
                return Create (_ToEnum (value));
            }

            // Splits text such as "Read, Write" on commas and drops blank parts, so "Read,,Write"
            // gives the same two parts.
            var parts =
                from x in text.Split (',')
                where x.Trim().Length > 0
                select x.Trim()
            ;

            var list = new List<DynEnum<TEnum>> ();
            foreach (var part in parts)
            {
                var flag = _TryParse (part);
                // A part that matches neither a name nor a registered value is skipped, so "Read,
                // Bogus" yields only Read.
                if (flag != null)
                {
                    list.Add (flag);
                }
            }

            // Null only when no part matched, which includes empty or all-comma text.
            if (list.Count == 0)
            {
                return null;
            }

            return FromFlags (list);
        }

        private static DynEnum<TEnum> _TryParse (string text)
        {
            // The name is looked up first, then the text as a number. Unlike Create, this never
            // builds an instance, so an unregistered number gives null.
            text = text.Trim ();

            DynEnum<TEnum> temp;
            ms_reverseMap.TryGetValue (text, out temp);
            if (temp != null)
            {
                return temp;
            }

            decimal value;
            if (!text.TryConvertTo (out value))
            {
                return null;
            }

            TEnum key = _ToEnum (value);
            ms_map.TryGetValue (key, out temp);

            return temp;
        }

        private static bool _IsNone (DynEnum<TEnum> dynEnum)
        {
            // The default value of an enum is its zero, which stands for "no flags".
            var zero = default (TEnum);

            var value = dynEnum.Value;
            return value.CompareTo (zero) == 0;
        }
        #endregion
        
        #region Public
        public static void Clear ()
        {
            Check.That<PreCondition> ().WithId ("710102000107").IsTrue (!ms_frozen);

            lock (ms_map)
            {
                // Selects every registered entry whose value is not a declared member of TEnum,
                // which leaves the ones the static constructor added.
                var values =
                    from k in ms_map.Keys
                    where !EnumHelper<TEnum>.Contains (k)
                    select k
                    into l
                    select ms_map[l]
                ;

                // ToArray runs the query to the end first, because removing from ms_map while the
                // query still enumerates it would throw.
                foreach (var value in values.ToArray ())
                {
                    ms_map.Remove (value.Value);
                    ms_reverseMap.Remove (value.Name);
                }
            }
        }

        public static void Freeze ()
        {
            // One-way switch. Lookups, parsing and Create keep working after it.
            ms_frozen = true;
        }

        public static bool Frozen
        {
            get
            {
                return ms_frozen;
            }
        }

        public static DynEnum<TEnum> TryAdd (TEnum value, string name)
        {
            Check.That<PreCondition> ().WithId ("710102000108").IsNotNull (name);
            // Checked before the lock is taken, so a Freeze racing with this call is not seen
            // inside the lock.
            Check.That<PreCondition> ().WithId ("710102000109").IsTrue (!ms_frozen);

            lock (ms_map)
            {
                Check.That<PreCondition> ().WithId ("710102000110").IsNotNull (name);

                // A flags enum takes only zero and single bits. With 1, 2 and 4 allowed, adding 3
                // returns null.
                if (IsFlags)
                {
                    var decimalValue = Convert.ToDecimal (value);
                    if (decimalValue != 0 && !ms_powersOfTwo.Contains (decimalValue))
                    {
                        return null;
                    }
                }

                // A new instance is returned even when the value or name is already registered.
                // Existing entries stay, and only missing keys are filled with this instance.
                var pair = new DynEnum<TEnum> (value, name);

                if (!ms_map.ContainsKey (value))
                {
                    ms_map.Add (value, pair);
                }

                if (!ms_reverseMap.ContainsKey (name))
                {
                    ms_reverseMap.Add (name, pair);
                }

                return pair;
            }
        }

        public static IEnumerable<DynEnum<TEnum>> Values
        {
            get
            {
                lock (ms_map)
                {
                    // Returns the dictionary's own value collection. The lock covers only this
                    // getter, not the caller's enumeration.
                    return ms_map.Values;
                }
            }
        }

        public static bool Validate (DynEnum<TEnum> value)
        {
            if (value == null)
            {
                return false;
            }

            var realValue = (TEnum) value;
            // For flags, zero counts as valid even when no zero entry is registered.
            if (IsFlags)
            {
                var zero = default (TEnum);
                if (realValue.Equals (zero))
                {
                    return true;
                }
            }

            return Contains (value);
        }

        public static bool Contains (DynEnum<TEnum> value)
        {
            lock (ms_map)
            {
                if (IsFlags)
                {
                    return value.AsFlags ().All (x => ms_map.ContainsKey ((TEnum) x));
                }

                // A non-flags value is valid only if its value is a registry key.
                return ms_map.ContainsKey ((TEnum) value);
            }
        }

        public DynEnum<TEnum> Or (DynEnum<TEnum> other)
        {
            Check.That<PreCondition> ().WithId ("710102000111").IsNotNull (other);

            // Same as the | operator. FromFlags still requires a flags enum.
            return FromFlags (new[] {this, other});
        }

        public static DynEnum<TEnum> FromFlags (IEnumerable<DynEnum<TEnum>> flags)
        {
            Check.That<PreCondition> ().WithId ("710102000112").IsTrue (IsFlags);
            Check.That<PreCondition> ().WithId ("710102000113").IsNotNull (flags);

            lock (ms_map)
            {
                // Each input is split into its registered bits, with the zero entry included when
                // registered. Duplicates are removed by value through Equals and GetHashCode, and
                // the rest is sorted ascending by value.
                IEnumerable<DynEnum<TEnum>> items =
                    flags
                    .SelectMany (x => x.AsFlags (skipNone: false))
                    .Distinct ()
                    .Where (x => ms_map.ContainsKey (x.Value))
                    .OrderBy (x => x.Value)
                    .ToArray ()
                ;

                // The zero entry is dropped only when something else remains, so joining the zero
                // entry with itself keeps its name.
                if (items.Count () > 1)
                {
                    items =
                        items
                        .Where (f => !_IsNone (f))
                    ;
                }

                // The name is the bit names joined by ", ". Read=1 and Write=4 give "Read, Write".
                var nameValues =
                    items
                    .Select (x => x.Name)
                    .ToCommaSeparatedString (", ")
                ;

                // The bits are distinct single values, so their sum equals their bitwise OR.
                // Read=1 and Write=4 give 5.
                decimal sum = 0;
                foreach (var item in items)
                {
                    sum += Convert.ToDecimal (item.Value);
                }

                // For a zero sum, an existing zero entry is returned as is. Otherwise a new
                // instance for zero is built below.
                if (sum == 0)
                {
                    // Covers: "no flag values at all exist".
                    var noFlagsValue = default (TEnum);
                    if (ms_map.ContainsKey (noFlagsValue))
                    {
                        return ms_map[noFlagsValue];
                    }
                }

                // The combined instance is not added to the registry.
                return new DynEnum<TEnum> (_ToEnum (sum), nameValues);
            }
        }

        public IList<DynEnum<TEnum>> AsFlags ()
        {
            return AsFlags (skipNone: true);
        }

        public IList<DynEnum<TEnum>> AsFlags (bool skipNone)
        {
            // A non-flags value is its own single flag.
            if (!IsFlags)
            {
                // ReSharper disable once RedundantTypeArgumentsOfMethod
                return new DynEnum<TEnum>[] {this};
            }

            // List of flags:
            var list = new List<DynEnum<TEnum>> ();

            // Walks ms_powersOfTwo and keeps each bit set in the value whose entry is registered.
            // For 5 with 1, 2 and 4 registered, the result is the entries for 1 and 4.
            var value = Convert.ToDecimal (Value);

            // With skipNone false, the registered zero entry, if any, comes first in the list.
            if (!skipNone)
            {
                var noneValue = default (TEnum);
                if (ms_map.ContainsKey (noneValue))
                {
                    list.Add (ms_map[noneValue]);
                }
            }

            foreach (var item in ms_powersOfTwo)
            {
                // Stopping at the first larger item assumes ms_powersOfTwo is in ascending order.
                if (item > value)
                {
                    break;
                }

                if (((ulong) item & (ulong) value) == item)
                {
                    // Each bit is looked up in the map by its value, so bits that are not
                    // registered are skipped.
                    DynEnum<TEnum> f;
                    lock (ms_map)
                    {
                        ms_map.TryGetValue (_ToEnum (item), out f);
                    }
                    if (f != null)
                    {
                        list.Add (f);
                    }
                }
            }

            return list;
        }

        public static DynEnum<TEnum> TryParse (string text)
        {
            Check.That<PreCondition> ().WithId ("710102000114").IsNotNull (text);

            lock (ms_map)
            {
                // Flags enums accept comma lists and numbers. Other enums accept one name or one
                // registered number.
                return IsFlags ? _TryParseFlags (text) : _TryParse (text);
            }
        }

        public TEnum Value
        {
            get
            {
                return m_value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public static bool IsFlags
        {
            get
            {
                return ms_isFlags;
            }
        }

        public static DynEnum<TEnum> Create (TEnum value)
        {
            lock (ms_map)
            {
                // A known value returns the registered instance itself.
                if (ms_map.ContainsKey (value))
                {
                    // ReSharper disable once ConvertIfStatementToReturnStatement
                    return ms_map[value];
                }

                // An unknown value gets a name from TEnum's invariant text. Create never adds to
                // the registry.
                var pair = new DynEnum<TEnum> (value, value.ToString (CultureInfo.InvariantCulture));

                if (IsFlags)
                {
                    // For flags, the instance is rebuilt from its registered bits, so unregistered
                    // bits drop out of both the value and the name.
                    return FromFlags (pair.AsFlags ());
                }

                return pair;
            }
        }

        public int CompareTo (object obj)
        {
            Check.That<PreCondition> ().WithId ("710102000115").IsNotNull (obj);

            // obj goes through Cast to TEnum, so this compares against a value of the enum type.
            var value = obj.Cast<TEnum> ();

            return Value.CompareTo (value);
        }

        public int CompareTo (DynEnum<TEnum> other)
        {
            Check.That<PreCondition> ().WithId ("710102000116").IsNotNull (other);

            return Value.CompareTo (other.Value);
        }

        public override string ToString ()
        {
            return m_name;
        }

        /// <summary>
        /// Equality is by Value alone and names are ignored. "Read, Write" from FromFlags equals
        /// any instance whose value is 5.
        /// </summary>
        public override bool Equals (object obj)
        {
            if (obj == null)
            {
                return false;
            }

            try
            {
                var value = obj.Cast<DynEnum<TEnum>> ();

                var diff = CompareTo (value);

                return diff == 0;
            }
            catch (Exception ex)
            {
                // A failure while casting or comparing is passed to the exception manager and
                // counts as not equal.
                ms_exceptionManager.Manage (ex);
                return false;
            }
        }

        public override int GetHashCode ()
        {
            // Goes through the implicit long conversion, so the hash depends only on Value, in
            // line with Equals.
            return ((decimal) (long) this).GetHashCode ();
        }
        #endregion
        #region Operations
        public static DynEnum<TEnum> operator | (DynEnum<TEnum> first, DynEnum<TEnum> second)
        {
            Check.That<PreCondition> ().WithId ("710102000117").IsNotNull (first);
            Check.That<PreCondition> ().WithId ("710102000118").IsNotNull (second);
            Check.That<PreCondition> ().WithId ("710102000119").IsTrue (IsFlags);

            // Unlike Or, this checks IsFlags itself before combining.
            return FromFlags (new[] {first, second});
        }

        /// <summary>
        /// Reference identity first, then null on either side, then value equality through Equals.
        /// </summary>
        public static bool operator == (DynEnum<TEnum> first, DynEnum<TEnum> second)
        {
            if (ReferenceEquals (first, second))
            {
                return true;
            }

            if (ReferenceEquals (first, null))
            {
                return false;
            }

            if (ReferenceEquals (second, null))
            {
                return false;
            }

            return first.Equals (second);
        }

        public static bool operator != (DynEnum<TEnum> first, DynEnum<TEnum> second)
        {
            return !(first == second);
        }

        public static implicit operator TEnum (DynEnum<TEnum> source)
        {
            Check.That<PreCondition> ().WithId ("710102000120").IsNotNull (source);

            // ReSharper disable once PossibleInvalidOperationException
            return source.Value;
        }
        public static implicit operator DynEnum<TEnum> (TEnum source)
        {
            // An unknown enum value yields an unregistered instance from Create, never null.
            return Create (source);
        }

        public static implicit operator short (DynEnum<TEnum> source)
        {
            Check.That<PreCondition> ().WithId ("710102000121").IsNotNull (source);

            // Converts through the enum's IConvertible implementation.
            return ((TEnum) source).ToInt16 (CultureInfo.CurrentCulture);
        }

        public static implicit operator int (DynEnum<TEnum> source)
        {
            Check.That<PreCondition> ().WithId ("710102000122").IsNotNull (source);

            return ((TEnum) source).ToInt32 (CultureInfo.CurrentCulture);
        }

        public static implicit operator long (DynEnum<TEnum> source)
        {
            Check.That<PreCondition> ().WithId ("710102000123").IsNotNull (source);

            return ((TEnum) source).ToInt64 (CultureInfo.CurrentCulture);
        }

        public static implicit operator DynEnum<TEnum> (short source)
        {
            // A non-flags enum gives null for a number that is not registered. For a flags enum,
            // numeric text reaches Create through _TryParseFlags.
            return TryParse (source.ToString (CultureInfo.InvariantCulture));
        }

        public static implicit operator DynEnum<TEnum> (int source)
        {
            return TryParse (source.ToString (CultureInfo.InvariantCulture));
        }

        public static implicit operator DynEnum<TEnum> (long source)
        {
            return TryParse (source.ToString (CultureInfo.InvariantCulture));
        }
        #endregion Operations
    }
}
