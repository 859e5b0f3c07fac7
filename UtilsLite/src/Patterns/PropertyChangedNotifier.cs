using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UtilsLite.Diagnostics;
using UtilsLite.Expressions;

namespace UtilsLite.Patterns
{

public class PropertyChangedNotifier
{
	/// <summary>
	/// The handler is optional. A null handler leaves the notifier without subscribers.
	/// </summary>
	public static PropertyChangedNotifier<TModel> Create<TModel>(TModel model, EventHandler<EventArgs<PropertyChangedInfo<TModel>>> eventHandler)
	{
		Check.That<PreCondition>().WithId("151018110716").IsNotNull(model);
		var instance = new PropertyChangedNotifier<TModel>(model);
		if (eventHandler != null)
		{
			instance.PropertyChanged += eventHandler;
		}
		return instance;
	}

	public static PropertyChangedNotifier<TModel> Create<TModel>(TModel model)
	{
		return Create(model, null);
	}
}

/// <summary>
/// Provides an utility for notifying any attached getter of changes on the object instance state.
/// </summary>
/// <typeparam name="TModel">The type of the notifier instance.</typeparam>
public class PropertyChangedNotifier<TModel> : PropertyChangedNotifier
{
	public PropertyChangedNotifier(TModel model)
	{
		Check.That<PreCondition>().WithId("151017201811").IsNotNull(model);
		m_model = model;
	}

	/// <summary>
	/// Raised when the value of one of the properties has changed.
	/// </summary>
	public event EventHandler<EventArgs<PropertyChangedInfo<TModel>>> PropertyChanged;

	/// <summary>
	/// Changes the value of the specified property, then raises the <see cref="PropertyChanged"/> event if the value has changed.
	/// </summary>
	/// <typeparam name="TPropType"></typeparam>
	/// <param name="expression">The expression targeting the property of the model.</param>
	/// <param name="newValue">The new value to set in the property.</param>
	/// <returns>True if the value effectively changed, else false.</returns>
	/// <example>
	/// <code>
	/// var notifier = PropertyChangedNotifier.Create(new Person()); // Person is a POCO class with a FirstName property.
	/// notifier.SetProperty(x => x.FirstName, "John"); // Calls the property setter.
	/// </code>
	/// </example>
	public bool SetProperty<TPropType>(Expression<Func<TModel, TPropType>> expression, TPropType newValue)
	{
		return SetProperty(expression, newValue, null);
	}

	/// <summary>
	/// Changes the value of the specified property, allowing for a custom setter to be used, then raises the <see cref="PropertyChanged"/> event if the value has changed.
	/// </summary>
	/// <typeparam name="TPropType"></typeparam>
	/// <param name="expression">The expression targeting the property of the model.</param>
	/// <param name="newValue">The value to set in the property.</param>
	/// <param name="backingFieldSetter">The delegate used to set the new value. Use this if an indirection is required.</param>
	/// <returns>True if the value effectively changed, else false.</returns>
	/// <example>
	/// <code lang="C#">
	/// var notifier = PropertyChangedNotifier.Create(person); // Person is a POCO class with FirstName property (a public getter) and backing field _firstName.
	/// notifier.SetProperty(x => x.FirstName, "John", x => person._firstName = x); // Sets the backing field.
	/// </code>
	/// </example>
	public bool SetProperty<TPropType>(Expression<Func<TModel, TPropType>> expression, TPropType newValue, Action<TPropType> backingFieldSetter)
	{
		Check.That<PreCondition>().WithId("151018091743").IsNotNull(expression);
		var propInfo = _PropertyInfo(expression);
		var propName = propInfo.Name;
		Func<object, object> getter;
		// Getters are cached by property name in a static map, one per closed TModel type. The
		// lock guards that map, which all notifiers of this model type share.
		lock (ms_getterMap)
		{
			if (!ms_getterMap.TryGetValue(propName, out getter))
			{
				getter = LambdaCompiler.CompilePropertyGetter(typeof(TModel), propInfo);
				ms_getterMap.Add(propName, getter);
			}
		}
		var prevValue = (TPropType)getter(m_model);
		// object.Equals treats two nulls as equal and compares boxed values by value. Setting
		// "John" over "John" returns false and raises no event.
		var changed = !Equals(prevValue, newValue);
		if (changed)
		{
			if (backingFieldSetter != null)
			{
				backingFieldSetter(newValue);
				// After a custom setter, the value is read back through the getter. A mismatch
				// fails the assertion unless SkipBackingFieldSetterCheck is set.
				var getterValue = (TPropType)getter(m_model);
				Check.That<Assertion>()
					.WithId("151018124801")
					.IsTrue(SkipBackingFieldSetterCheck || Equals(getterValue, newValue)); // Check that the backing field has been set
			}
			else
			{
				// The compiled setter is cached the same way and is needed only when no custom
				// setter is given.
				lock (ms_setterMap)
				{
					Action<object, object> setter;
					if (!ms_setterMap.TryGetValue(propName, out setter))
					{
						setter = LambdaCompiler.CompilePropertySetter(typeof(TModel), propInfo);
						ms_setterMap.Add(propName, setter);
					}
					setter(m_model, newValue);
				}
			}
			// Raised only after the new value is stored, carrying both the old and the new value.
			_OnPropertyChanged(propName, prevValue, newValue);
		}
		return changed;
	}

	/// <summary>
	/// When true, the value is not read back after a custom backing-field setter.
	/// </summary>
	public bool SkipBackingFieldSetterCheck { get; set; }

	#region Private declarations

	/// <summary>
	/// Keyed by property name only, within one closed TModel type.
	/// </summary>
	private static readonly Dictionary<string, Func<object, object>> ms_getterMap = new Dictionary<string, Func<object, object>>();
	private static readonly Dictionary<string, Action<object, object>> ms_setterMap = new Dictionary<string, Action<object, object>>();

	// GUIDELINE: Ajout de champ privé
	private readonly TModel m_model;

	private static PropertyInfo _PropertyInfo<TResult>(Expression<Func<TModel, TResult>> expression)
	{
		// The lambda body must be a direct member access such as x => x.FirstName. A field access
		// would fail the cast to PropertyInfo.
		Check.That<PreCondition>().WithId("151018092222").IsNotNull(expression).WithId("151018092236").IsTrue(expression.Body.NodeType == ExpressionType.MemberAccess);
		var memberExpr = (MemberExpression)expression.Body;
		return (PropertyInfo)memberExpr.Member;
	}

	private void _OnPropertyChanged(string propName, object prevValue, object newValue)
	{
		// Copying the handler keeps a concurrent unsubscribe from leaving a null delegate between
		// the check and the call.
		var handler = PropertyChanged;
		if (handler != null)
		{
			var arg = new EventArgs<PropertyChangedInfo<TModel>>(new PropertyChangedInfo<TModel>(m_model, propName, prevValue, newValue));
			handler(this, arg);
		}
	}

	#endregion
}

/// <summary>
/// Immutable record of one change, with old and new values boxed as object.
/// </summary>
public class PropertyChangedInfo<TModel>
{
	public PropertyChangedInfo(TModel model, string propertyName, object prevValue, object newValue)
	{
		m_model = model;
		m_propertyName = propertyName;
		m_prevValue = prevValue;
		m_newValue = newValue;
	}

	public TModel Model { get { return m_model; } }
	public object PrevValue { get { return m_prevValue; } }
	public object NewValue { get { return m_newValue; } }
	public string PropertyName { get { return m_propertyName; } }

	#region Private declarations

	// GUIDELINE: Ajout de champ privé
	private readonly TModel m_model;
	private readonly string m_propertyName;
	private readonly object m_prevValue;
	private readonly object m_newValue;

	#endregion
}

}
