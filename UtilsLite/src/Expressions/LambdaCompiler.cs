/*
 * Builds delegates that call a reflected method or property accessor by compiling LINQ expression
 * trees. Each public method first validates its MethodInfo with PreCondition checks, each carrying
 * its own id string. It then builds parameter expressions, a call expression and a lambda, and
 * compiles it. The typed variants fix the delegate signature through generic arguments, while
 * CompileStaticDelegate and CompileDelegate let the expression library infer it. The property
 * helpers close a compiler class from MethodCompiler.cs over the owner and property types and get
 * back an object-typed wrapper around a delegate from CompileFunc or CompileAction.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite.Expressions
{
  public static class LambdaCompiler
  {
    /// <summary>
    /// Creates one ParameterExpression per declared parameter, in declaration order and with the
    /// same types, named from the index. For a method taking (int, string) the result is two
    /// expressions typed int and string; a method with no parameters gives an empty array.
    /// </summary>
    private static ParameterExpression[] _BuildParamExpressions(MethodInfo method)
    {
      var methodParams = method.GetParameters();
      var paramExpressions = new ParameterExpression[methodParams.Length];

      for (int i = 0; i < methodParams.Length; ++i)
      {
        var methodParam = methodParams[i];
        paramExpressions[i] = Expression.Parameter(methodParam.ParameterType, "par{0}".FormatMe(i));
      }

      return paramExpressions;
    }

    /// <summary>
    /// Compiles to following form: (object instance) => getter(instance)
    /// </summary>
    public static Func<object, object> CompilePropertyGetter(Type propertyOwner, PropertyInfo property)
    {
      // GetProperties() without binding flags lists only public properties, so a non-public
      // property fails the third check even when it belongs to propertyOwner.
      Check.That<PreCondition>().WithId("710102000332").IsNotNull(propertyOwner);
      Check.That<PreCondition>().WithId("710102000333").IsNotNull(property);
      Check.That<PreCondition>().WithId("710102000334").IsTrue(propertyOwner.GetProperties().Any(p => p == property));

      // FuncCompiler is closed over the owner and property types at run time because they are only
      // known here as Type values. Its Compile goes through CompileFunc, whose preconditions
      // reject a static getter. GetGetMethod() returns only a public getter, so a property with a
      // non-public getter reaches CompileFunc as null and fails its first check.
      var creator = typeof(FuncCompiler<,>).MakeGenericType(propertyOwner, property.PropertyType).CreateInstance<IMethodCompiler>();
      return (Func<object, object>)creator.Compile(property.GetGetMethod());
    }

    /// <summary>
    /// Compiles to following form: (object instance, object value) => setter(instance, value)
    /// </summary>
    public static Action<object, object> CompilePropertySetter(Type propertyOwner, PropertyInfo property)
    {
      Check.That<PreCondition>().WithId("710102000335").IsNotNull(propertyOwner);
      Check.That<PreCondition>().WithId("710102000336").IsNotNull(property);
      Check.That<PreCondition>().WithId("710102000337").IsTrue(propertyOwner.GetProperties().Any(p => p == property));

     var creator = typeof(ActionCompiler<,>).MakeGenericType(propertyOwner, property.PropertyType).CreateInstance<IMethodCompiler>();
      // The public setter is preferred, with a fallback to a non-public one, so a property with a
      // private setter still compiles. The returned delegate casts the value to the property type
      // before the call.
      return (Action<object, object>)creator.Compile(property.GetSetMethod() ?? property.GetSetMethod(true));
    }

    /// <summary>
    /// Compiles method into a func delegate. Ignores providing 'this' to the call.
    /// </summary>
    /// <remarks>
    /// Compiles to following form: () => staticMethod()
    /// </remarks>
    public static Func<TResult> CompileStaticFunc<TResult>(MethodInfo method)
    {
      Check.That<PreCondition>().WithId("710102000338").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000339").IsTrue(method.IsStatic);
      Check.That<PreCondition>().WithId("710102000340").IsTrue(method.GetParameters().Length == 0);
      Check.That<PreCondition>().WithId("710102000341").IsNotNull(method.ReturnParameter);
      // The return type must match TResult exactly. A method returning string, requested as
      // Func<object>, fails here because typeof(string) differs from typeof(object).
      Check.That<PreCondition>().WithId("710102000342").IsTrue(method.ReturnParameter.ParameterType == typeof(TResult));

      // No instance expression is passed to Expression.Call, which is why the method must be
      // static.
      var callExpression = Expression.Call(method);
      var lambdaExpression = Expression.Lambda<Func<TResult>>(callExpression);

      return lambdaExpression.Compile();
    }

    /// <summary>
    /// Compiles method into a func delegate. Ignores providing 'this' to the call.
    /// </summary>
    /// <remarks>
    /// Compiles to following form: (TPar1 par1) => staticMethod(par1)
    /// </remarks>
    public static Func<TPar1, TResult> CompileStaticFunc<TPar1, TResult>(MethodInfo method)
    {
      Check.That<PreCondition>().WithId("710102000343").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000344").IsTrue(method.IsStatic);
      Check.That<PreCondition>().WithId("710102000345").IsTrue(method.GetParameters().Length == 1);
      Check.That<PreCondition>().WithId("710102000346").IsNotNull(method.ReturnParameter);
      Check.That<PreCondition>().WithId("710102000347").IsTrue(method.ReturnParameter.ParameterType == typeof(TResult));

      // Only the parameter count is checked above; the lambda's single parameter is typed TPar1
      // and handed straight to the call.
      var parameter1 = Expression.Parameter(typeof(TPar1), "par1");

      var callExpression = Expression.Call(method, parameter1);
      var lambdaExpression = Expression.Lambda<Func<TPar1, TResult>>(callExpression, parameter1);

      return lambdaExpression.Compile();
    }

    /// <summary>
    /// Compiles to following form: (TInstance self) => self.method()
    /// </summary>
    public static Action<TInstance> CompileAction<TInstance>(MethodInfo method)
    {
      Check.That<PreCondition>().WithId("710102000348").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000349").IsTrue(!method.IsStatic);

      // The lambda takes the target as its only parameter and invokes method on it, so the
      // delegate is called as action(target).
      var self = Expression.Parameter(typeof(TInstance), "self");
      var body = Expression.Call(self, method);
      return Expression.Lambda<Action<TInstance>>(body, self.Enumerate()).Compile();
    }

    /// <summary>
    /// Compiles to following form: (TInstance self, TPar1 par1) => self.method(par1)
    /// </summary>
    public static Action<TInstance, TPar1> CompileAction<TInstance, TPar1>(MethodInfo method)
    {
      Check.That<PreCondition>().WithId("710102000350").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000351").IsTrue(!method.IsStatic);

      var methodParams = method.GetParameters();
      Check.That<PreCondition>().WithId("710102000352").IsTrue(methodParams.Length == 1);
      Check.That<PreCondition>().WithId("710102000353").IsTrue(methodParams[0].ParameterType == typeof(TPar1));

      // These come from the method itself; since their one type was checked against TPar1 above,
      // they match the delegate's second argument.
      var parameters = _BuildParamExpressions(method);

      var self = Expression.Parameter(typeof(TInstance), "self");
      var body = Expression.Call(self, method, parameters);
      // Union keeps the order of its inputs, self first and the method parameters after, which
      // must match the Action<TInstance, TPar1> signature. All the expressions are distinct
      // objects, so none is dropped as a duplicate.
      return Expression.Lambda<Action<TInstance, TPar1>>(body, self.Enumerate().Union(parameters)).Compile();
    }

    /// <summary>
    /// Compiles to following form: (TInstance self) => self.method()
    /// </summary>
    public static Func<TInstance, TResult> CompileFunc<TInstance, TResult>(MethodInfo method)
    {
      Check.That<PreCondition>().WithId("710102000354").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000355").IsTrue(!method.IsStatic);
      Check.That<PreCondition>().WithId("710102000356").IsTrue(method.GetParameters().Length == 0);

      // With zero parameters required above, this yields an empty array and the lambda has only
      // self.
      var parameters = _BuildParamExpressions(method);

      var self = Expression.Parameter(typeof(TInstance), "self");
      var body = Expression.Call(self, method, parameters);
      return Expression.Lambda<Func<TInstance, TResult>>(body, self.Enumerate().Union(parameters)).Compile();
    }

    /// <remarks>
    /// Compiles to following form: (TPar1 arg1,..,TParN argN) => method(arg1,...,argN)
    /// </remarks>
    public static Delegate CompileStaticDelegate(MethodInfo method)
    {
      Check.That<PreCondition>().WithId("710102000357").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000358").IsTrue(method.IsStatic);

      var parameters = _BuildParamExpressions(method);

      var body = Expression.Call(method, parameters);
      // Without a delegate type argument, Expression.Lambda picks a Func or Action type from the
      // parameter and return types; for example, static int M(string) gives Func<string, int>.
      return Expression.Lambda(body, parameters).Compile();
    }

    /// <remarks>
    /// Compiles to following form: (TInstance self, TPar1 arg1,..,TParN argN) => self.method(arg1,...,argN)
    /// </remarks>
    public static Delegate CompileDelegate(MethodInfo method, Type instanceType)
    {
      Check.That<PreCondition>().WithId("710102000359").IsNotNull(method);
      Check.That<PreCondition>().WithId("710102000400").IsNotNull(instanceType);
      Check.That<PreCondition>().WithId("710102000401").IsTrue(!method.IsStatic);

      // As in CompileAction, self is the first delegate parameter, here typed instanceType, and
      // the method's own parameters follow it.
      var self = Expression.Parameter(instanceType, "self");
      var parameters = _BuildParamExpressions(method);
      var body = Expression.Call(self, method, parameters);
      return Expression.Lambda(body, self.Enumerate().Union(parameters).ToArray()).Compile();
    }
  }
}
