// Stand-in for Java.Lang of Mono.Android (not served here): only what the app calls.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
        /// <summary>
        /// Each read makes a new Class, and Class keeps Object's reference equality, so two reads
        /// for the same type compare unequal here. Java hands out one Class per type.
        /// </summary>
        public virtual Class Class => new Class(GetType());
        public virtual bool Equals(Object obj) => base.Equals(obj);
        public override bool Equals(object obj) => obj is Object o ? Equals(o) : base.Equals(obj); // as on a phone: a Java object compares through its own equals
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(long value) => new Long(value);
    }

    public class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);
    }

    /// <summary>
    /// String, Integer, Long, Boolean and Double keep Object's reference Equals and hash. Two of
    /// them holding the same value compare unequal here, unlike Java, where equals compares the
    /// values.
    /// </summary>
    public sealed class String : Object, ICharSequence
    {
        readonly string m_value;
        public String(string value) { m_value = value ?? ""; }
        public override string ToString() => m_value;
        public int Length() => m_value.Length;
        public char CharAt(int index) => m_value[index];
        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => m_value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Integer : Object
    {
        public Integer(int value) { Value = value; }
        public int Value { get; }
        public int IntValue() => Value;
        public static Integer ValueOf(int i) => new Integer(i);
        public static explicit operator int(Integer i) => i.Value;
        public override string ToString() => Value.ToString();
    }

    public sealed class Long : Object
    {
        public Long(long value) { Value = value; }
        public long Value { get; }
        public long LongValue() => Value;
        public override string ToString() => Value.ToString();
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public bool Value { get; }
        public bool BooleanValue() => Value;
        public static Boolean True { get; } = new Boolean(true);
        public static Boolean False { get; } = new Boolean(false);
        public static explicit operator bool(Boolean b) => b.Value;
        public override string ToString() => Value ? "true" : "false";
    }

    public sealed class Double : Object
    {
        public Double(double value) { Value = value; }
        public double Value { get; }
        public double DoubleValue() => Value;
        /// <summary>
        /// Gives .NET's shortest form, so 1.0 prints as "1" and 1e16 as "1E+16". Java's
        /// Double.toString prints "1.0" and "1.0E16".
        /// </summary>
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action m_action;
        public Runnable(Action action) { m_action = action; }
        public virtual void Run() => m_action?.Invoke();
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public virtual string LocalizedMessage => Message;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        /// <summary>The system properties the host sets (the phone's proxy setting); none else is set here.</summary>
        public static string GetProperty(string name) => ms_properties.TryGetValue(name, out var value) ? value : null;
        public static string SetProperty(string name, string value)
        {
            ms_properties.TryGetValue(name, out var old);
            ms_properties[name] = value;
            return old;
        }
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> ms_properties = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static long NanoTime() => System.Diagnostics.Stopwatch.GetTimestamp() * (1_000_000_000L / System.Diagnostics.Stopwatch.Frequency);
    }
}
