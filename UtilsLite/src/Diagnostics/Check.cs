/*
 * Static entry point for contract checks. Each Requires, Invariant, Ensures and Assert overload
 * forwards its condition or object to a shared CheckType instance, fetched through That: the
 * precondition, invariant, postcondition or assertion check. The four instances are created once
 * in the static constructor and reused by every caller, so That clears an instance's id before
 * handing it out. RaiseCheckFailed lets code in this assembly notify CheckFailed subscribers of a
 * failure.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace UtilsLite.Diagnostics
{
  public static class Check
  {
    /// <summary>
    /// Keyed by the check class itself. It holds exactly one instance per registered type, so any
    /// state kept on a CheckType is shared between all callers of That.
    /// </summary>
    private static readonly Dictionary<Type, CheckType> ms_checkTypeMap = new Dictionary<Type, CheckType>();

    static Check()
    {
      _AddToMap<Assertion>();
      _AddToMap<Invariant>();
      _AddToMap<PostCondition>();
      _AddToMap<PreCondition>();
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so registering the same type twice would make the
    /// static constructor fail. Any later use of Check would then throw
    /// TypeInitializationException.
    /// </summary>
    private static void _AddToMap<T>() where T : CheckType
    {
      ms_checkTypeMap.Add(typeof(T), (CheckType) Activator.CreateInstance<T>());
    }

    internal static void RaiseCheckFailed(Exception exceptionToThrow)
    {
      // Copying the delegate to a local first means a subscriber removed on another thread between
      // the null test and the call cannot leave a null to invoke. The sender is null because the
      // event is static.
      var handler = CheckFailed;
      if (handler != null)
        handler(null, new EventArgs<Exception>(exceptionToThrow));
    }

    public static bool SuppressExceptionsIfUsingAssert { get; set; }

    /// <summary>
    /// Raised when check security fails after the exception is created (and before is thrown).
    /// </summary>
    public static event EventHandler<EventArgs<Exception>> CheckFailed;

    public static bool UseAssert { get; set; }

    /// <summary>
    /// Looks up the shared instance for TCheck. A type not among the four registered in the static
    /// constructor throws KeyNotFoundException. ResetId runs before the instance is returned, so an
    /// id left on it by an earlier call does not carry over to this check.
    /// </summary>
    public static CheckType That<TCheck>() where TCheck : CheckType
    {
      var check = ms_checkTypeMap[typeof (TCheck)];
      check.ResetId();
      return check;
    }

    /// <summary>
    /// The JetBrains attributes only tell static analysis that code past this call may assume the
    /// condition held. The overloads below differ only by check type and by whether a message is
    /// passed on.
    /// </summary>
    [AssertionMethod]
    public static void Requires([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition)
    {
      That<PreCondition>().IsTrue(condition);
    }

    [AssertionMethod]
    public static void Requires([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string msg)
    {
      That<PreCondition>().IsTrue(condition, msg);
    }

    [AssertionMethod]
    public static void RequiresNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj)
    {
      That<PreCondition>().IsNotNull(obj);
    }

    [AssertionMethod]
    public static void RequiresNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj, string msg)
    {
      That<PreCondition>().IsNotNull(obj, msg);
    }

    [AssertionMethod]
    public static void Invariant([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition)
    {
      That<Invariant>().IsTrue(condition);
    }

    [AssertionMethod]
    public static void Invariant([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string msg)
    {
      That<Invariant>().IsTrue(condition, msg);
    }

    [AssertionMethod]
    public static void InvariantNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj)
    {
      That<Invariant>().IsNotNull(obj);
    }

    [AssertionMethod]
    public static void InvariantNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj, string msg)
    {
      That<Invariant>().IsNotNull(obj, msg);
    }

    [AssertionMethod]
    public static void Ensures([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition)
    {
      That<PostCondition>().IsTrue(condition);
    }

    [AssertionMethod]
    public static void Ensures([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string msg)
    {
      That<PostCondition>().IsTrue(condition, msg);
    }

    [AssertionMethod]
    public static void EnsuresNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj)
    {
      That<PostCondition>().IsNotNull(obj);
    }

    [AssertionMethod]
    public static void EnsuresNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj, string msg)
    {
      That<PostCondition>().IsNotNull(obj, msg);
    }

    [AssertionMethod]
    public static void Assert([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition)
    {
      That<Assertion>().IsTrue(condition);
    }

    [AssertionMethod]
    public static void Assert([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string msg)
    {
      That<Assertion>().IsTrue(condition, msg);
    }

    [AssertionMethod]
    public static void AssertNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj)
    {
      That<Assertion>().IsNotNull(obj);
    }

    [AssertionMethod]
    public static void AssertNotNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] T obj, string msg)
    {
      That<Assertion>().IsNotNull(obj, msg);
    }
  }
}
