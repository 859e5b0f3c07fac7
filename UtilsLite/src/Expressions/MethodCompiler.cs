/*
 * Adapters that compile a reflected method into a typed delegate through LambdaCompiler. Each
 * wraps that delegate in a Func<object, object> or Action<object, object> that casts every object
 * argument back to its generic type, so a caller holding only Type values can invoke it.
 */
using System;
using System.Reflection;

namespace UtilsLite.Expressions
{
  public class StaticFuncCompiler<TPar1, TResult> : IMethodCompiler
  {
    public Delegate Compile(MethodInfo method)
    {
      var func = LambdaCompiler.CompileStaticFunc<TPar1, TResult>(method);
      return new Func<object, object>(arg1 => func((TPar1)arg1));
    }
  }

  public class FuncCompiler<TInstance, TResult> : IMethodCompiler
  {
    public Delegate Compile(MethodInfo method)
    {
      var func = LambdaCompiler.CompileFunc<TInstance, TResult>(method);
      return new Func<object, object>(instance => func((TInstance)instance));
    }
  }

  public class ActionCompiler<TInstance, TPar1> : IMethodCompiler
  {
    public Delegate Compile(MethodInfo method)
    {
      var action = LambdaCompiler.CompileAction<TInstance, TPar1>(method);
      return new Action<object, object>((instance, arg1) => action((TInstance)instance, (TPar1)arg1));
    }
  }
}
