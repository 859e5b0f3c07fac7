/*
 * Extension methods that start fluent builders from a view model: a binding list, with an optional
 * change listener attached first, an evaluator for a computed property, and relay commands taking
 * zero, one or two parameters.
 */
namespace UtilsLite.Patterns.Mvvm {
  using System;
  using System.Linq.Expressions;
  using __ = UtilsLite.Diagnostics.Check;
  
  public static class VwModelHelper {
    public static UIBindingList<TModel> BindingList<TModel>(this TModel self, IPropertyChangedListener listener) where TModel : VwModel {
      // A null listener leaves the current listeners untouched. For a shared model the setter adds
      // the listener instead of replacing the others.
      if (listener != null) {
        self.PropertyChangedListener = listener;
      }
      return new UIBindingList<TModel>(self);
    }

    public static ObservableProperty<TProp>.ComputablePropertyEvaluatorBuilder<TModel> Compute<TModel, TProp>(this TModel self, Func<TModel, ObservableProperty<TProp>> getter) where TModel : VwModel {
      return new ObservableProperty<TProp>.ComputablePropertyEvaluatorBuilder<TModel>(self, getter);
    }

    /// <summary>
    /// The command selector is passed to the builder as an expression tree, not as a compiled
    /// delegate.
    /// </summary>
    public static MvvmRelayCommandBuilder<TModel> Command<TModel>(this TModel self, Expression<Func<TModel, IMvvmCommand>> expression) where TModel : VwModel {
      return new MvvmRelayCommandBuilder<TModel>(self, expression);
    }
    public static MvvmRelayCommandBuilder<TModel, T1> Command<TModel, T1>(this TModel self, Expression<Func<TModel, IMvvmCommand<T1>>> expression) where TModel : VwModel {
      return new MvvmRelayCommandBuilder<TModel, T1>(self, expression);
    }
    public static MvvmRelayCommandBuilder<TModel, T1, T2> Command<TModel, T1, T2>(this TModel self, Expression<Func<TModel, IMvvmCommand<T1, T2>>> expression) where TModel : VwModel {
      return new MvvmRelayCommandBuilder<TModel, T1, T2>(self, expression);
    }
  }
}
