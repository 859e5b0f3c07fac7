/*
 * Base view model that owns named observable properties and commands, notifies registered
 * listeners and the PropertyChanged event, and gathers dirty and error state for validation.
 * Observables come from one of two sources. Either a derived class registers them in
 * _DoInitObservables through _AddObservable and _AddCommand, or, when nothing was registered,
 * public instance properties are found by reflection, cached per runtime type in a static
 * dictionary, and filled with new instances in the constructor. PropertyInfos, Commands and
 * ObservableProperties read whichever source applies, and the reset, error and validation members
 * all work over ObservableProperties. UserMessage is a fluent container for a message with icon,
 * style, title and callbacks.
 */
namespace UtilsLite.Patterns.Mvvm {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;
  using System.Linq.Expressions;
  using UtilsLite.Collections;
  using UtilsLite.Diagnostics;
  using UtilsLite.Extensions;
  using UtilsLite.Reflection;
  using __ = UtilsLite.Diagnostics.Check;

  public abstract class VwModel : InjectableBase, INotifyPropertyChanged, IValidatable {
    private readonly Boolean m_isShared;
    /// <summary>
    /// Static, so it applies to every view model and to UIBindingList. When true, exceptions from
    /// listeners and handlers are reported but not rethrown.
    /// </summary>
    public static Boolean SuppressExceptions { get; set;}

    #region Observables
    private readonly IList<IPropertyInfo> m_observables = new List<IPropertyInfo>();

    protected VwModel(Boolean isShared = false) {
      m_isShared = isShared;

      // This virtual call runs from the base constructor, before the derived constructor body.
      // Overrides therefore see derived fields only as set by their field initializers.
      _DoInitObservables();

      #region Ensure the observables have unique names.
      // Each registered name may appear only once; a duplicate fails the assertion.
      if (!m_observables.IsNullOrEmpty()) {
        var temp = new HashSet<String>();
        foreach (var x in m_observables) {
          var added = temp.Add(x.Name);
          __.That<Assertion>().WithId("191114221755").IsTrue(added, "Another observable with name \"" + x.Name + "\" already exists");
        }
      }
      #endregion

      #region Look for auto-attached observables and init them.
      // By default, if no observables were manually initialized, we will find them within the inherited class runtime.
      if (m_observables.IsNullOrEmpty()) {
        var type = GetType();
        IList<PropertyInfoWrapper> properties;
        lock (ms_dictionary) {
          // The reflection scan runs once per runtime type and is shared under the lock. It lists
          // command properties too, but only observable properties are created below.
          properties = ms_dictionary.GetValueOrAdd(type, () => ReflectionHelper.Properties(type, BindingFlags.Public | BindingFlags.Instance, x => PropertyInfoHelper.IsObservableProperty(x) || PropertyInfoHelper.IsMvvmCommand(x)));
        }
        foreach (var prop in properties.Where(x => PropertyInfoHelper.IsObservableProperty(x.Property))) {
          // The property type must have a public parameterless constructor, or
          // Activator.CreateInstance throws.
          var newObj = (IObservableProperty)Activator.CreateInstance(prop.Property.PropertyType);
          newObj.ViewModel.TryInitialize(this);
          newObj.Name.TryInitialize(prop.Name);

          // Auto init the property with the new observable.
          prop.Setter(this, newObj);
        }
      }
      #endregion
    }
    /// <summary>
    /// Shared by all instances and keyed by runtime type; every read and write takes a lock on it.
    /// </summary>
    private static readonly Dictionary<Type, IList<PropertyInfoWrapper>> ms_dictionary = new Dictionary<Type, IList<PropertyInfoWrapper>>();

    protected virtual void _DoInitObservables() { }

    /// <summary>
    /// Creates the observable and stores it through the setter. It asserts that the getter returns
    /// that same instance, which catches a getter and setter that point at different properties,
    /// and then records untyped wrappers in m_observables.
    /// </summary>
    protected void _AddObservable<TModel, TProp>(TModel self, Func<TModel, ObservableProperty<TProp>> getter, Action<TModel, ObservableProperty<TProp>> setter, String name) where TModel : VwModel {
      var newObj = new ObservableProperty<TProp>();
      newObj.ViewModel.TryInitialize(this);
      newObj.Name.TryInitialize(name);

      // Init the property with the new observable.
      setter(self, newObj);
      __.That<Assertion>().WithId("191114220444").IsTrue(ReferenceEquals(getter(self), newObj));

      // The wrappers cast back to TModel, so calling them with an object of another type throws
      // InvalidCastException.
      Func<Object, Object> getterObj = obj => getter((TModel)obj);
      Action<Object, Object> setterObj = (obj, val) => setter((TModel)obj, (ObservableProperty<TProp>)val);
      var propInfoObj = new PropInfo(name, getterObj, setterObj, self.GetType());
      m_observables.Add(propInfoObj);
    }

    protected void _AddObservable<TModel, TProp>(TModel self, Func<TModel, ObservablePropertyEx<TProp>> getter, Action<TModel, ObservablePropertyEx<TProp>> setter, String name) where TModel : VwModel {
      var newObj = new ObservablePropertyEx<TProp>();
      newObj.ViewModel.TryInitialize(this);
      newObj.Name.TryInitialize(name);

      // Init the property with the new observable.
      setter(self, newObj);
      __.That<Assertion>().WithId("191114221530").IsTrue(ReferenceEquals(getter(self), newObj));

      Func<Object, Object> getterObj = obj => getter((TModel)obj);
      Action<Object, Object> setterObj = (obj, val) => setter((TModel)obj, (ObservablePropertyEx<TProp>)val);
      var propInfoObj = new PropInfo(name, getterObj, setterObj, self.GetType());
      m_observables.Add(propInfoObj);
    }

    /// <summary>
    /// Nothing is created here; only the accessors are recorded. Commands filters with OfType, so a
    /// command property that still holds null is left out.
    /// </summary>
    protected void _AddCommand<TModel, TCommand>(TModel self, Func<TModel, TCommand> getter, Action<TModel, TCommand> setter, String name) where TModel : VwModel where TCommand : IMvvmCommandBase {
      Func<Object, Object> getterObj = obj => getter((TModel)obj);
      Action<Object, Object> setterObj = (obj, val) => setter((TModel)obj, (TCommand)val);
      var propInfoObj = new PropInfo(name, getterObj, setterObj, self.GetType());
      m_observables.Add(propInfoObj);
    }
    #endregion

    #region PropertyChangedListeners
    public event PropertyChangedEventHandler PropertyChanged;
    public void AddListener(IPropertyChangedListener listener) {
      __.That<PreCondition>().WithId("201014114126").IsNotNull(listener);
      lock (m_listeners) {
        // A listener that is already registered is not added twice.
        if (m_listeners.Contains(listener)) { return; }
        m_listeners.Add(listener);
      }
    }
    public void RemoveListener(IPropertyChangedListener listener) {
      __.That<PreCondition>().WithId("201014114238").IsNotNull(listener);
      lock (m_listeners) {
        m_listeners.Remove(listener);
      }
    }
    /// <summary>
    /// The getter returns only the first listener. For a non-shared model the setter replaces all
    /// listeners, and null clears them. For a shared model null is rejected and the value is added
    /// next to the existing listeners.
    /// </summary>
    public IPropertyChangedListener PropertyChangedListener {
      get { lock (m_listeners) { return m_listeners.FirstOrDefault(); } }
      set {
        lock (m_listeners) {
          if (IsShared) { __.That<PreCondition>().WithId("201014113932").IsNotNull(value, "RemoveListener MUST be used for shared VwModels"); }
          else { m_listeners.Clear(); }
          if (value != null) { this.AddListener(value); }
        }
      }
    }
    private readonly List<IPropertyChangedListener> m_listeners = new List<IPropertyChangedListener>();

    internal virtual void NotifyPropertyChanged(String propertyName) {
      IEnumerable<IPropertyChangedListener> listeners;
      // Listeners are copied to an array, so the lock is not held while calling out and a listener
      // may add or remove listeners during notification.
      lock (m_listeners) { listeners = m_listeners.ToArray(); }
      foreach (var listener in listeners) {
        // When exceptions are not suppressed, a throwing listener stops the remaining listeners
        // and the PropertyChanged event.
        try { listener.OnPropertyChanged(this, propertyName); }
        catch (Exception e) { ExceptionManager.Manage(e); if (!SuppressExceptions) { ExceptionHelper.PreserveStackTrace(e); throw; } }
      }

      try { var handler = PropertyChanged; if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); } }
      catch (Exception e) { ExceptionManager.Manage(e); if (!SuppressExceptions) { ExceptionHelper.PreserveStackTrace(e); throw; } }
    }
    #endregion

    #region Observable properties/fields
    internal IEnumerable<IPropertyInfo> PropertyInfos {
      get {
        // Registered observables take priority; otherwise the cached reflection list for this type
        // is used, or an empty list if none is cached.
        if (!m_observables.IsNullOrEmpty()) { return m_observables; }

        lock (ms_dictionary) {
          return ms_dictionary.GetValueOrDefault(GetType(), () => EmptyList<PropertyInfoWrapper>.Instance);
        }
      }
    }

    public IEnumerable<IMvvmCommandBase> Commands {
      get {
        if (!m_observables.IsNullOrEmpty()) {
          // The query is lazy: the getters run each time the result is enumerated, not when the
          // property is read.
          return m_observables.Select(x => x.Getter(this)).OfType<IMvvmCommandBase>();
        }

        IList<PropertyInfoWrapper> props;
        lock (ms_dictionary) {
          props = ms_dictionary.GetValueOrDefault(GetType(), () => null);
        }
        return props.Where(prop => PropertyInfoHelper.IsMvvmCommand(prop.Property)).Select(x => x.Getter(this)).OfType<IMvvmCommandBase>();
      }
    }

    public IEnumerable<IObservableProperty> ObservableProperties {
      get {
        if (!m_observables.IsNullOrEmpty()) {
          return m_observables.Select(x => x.Getter(this)).OfType<IObservableProperty>();
        }

        IList<PropertyInfoWrapper> props;
        lock (ms_dictionary) {
          props = ms_dictionary.GetValueOrDefault(GetType(), () => null);
        }
        // This path casts rather than filtering with OfType, so a property holding null yields a
        // null item here.
        return props.Where(prop => PropertyInfoHelper.IsObservableProperty(prop.Property)).Select(x => (IObservableProperty)x.Getter(this));
      }
    }

    public void SynchronizeComputedProperties() {
      // Only computable properties that report themselves as computed are evaluated.
      ObservableProperties.OfType<IComputableProperty>().Where(x => x.IsComputed()).Each(x => x.Evaluate());
    }

    public void ResetDirty(Boolean withoutPulse) {
      ObservableProperties.OfType<IObservablePropertyEx>().Each(x => x.ResetDirty(withoutPulse));
    }
    public void ResetDirty() { ResetDirty(false); }

    public void ResetErrors(Boolean withoutPulse) {
      ObservableProperties.OfType<IObservablePropertyEx>().Each(x => x.ResetError(withoutPulse));
    }
    public void ResetErrors() { ResetErrors(false); }

    public IDictionary<IObservablePropertyEx, String> Errors(Boolean dirtyOnly) {
      // Error, or ErrorAndDirty when dirtyOnly is set, is used as the test. The result maps each
      // failing property to its ErrorText value.
      Func<IObservablePropertyEx, Boolean> pred = x => x.Error;
      if (dirtyOnly) { pred = x => x.ErrorAndDirty; }
      return ObservableProperties.OfType<IObservablePropertyEx>().Where(pred).ToDictionary(k => k, v => v.ErrorText.Value);
    }
    public IDictionary<IObservablePropertyEx, String> Errors() { return Errors(false); }

    public Boolean AnyError(Boolean dirtyOnly) {
      Func<IObservablePropertyEx, Boolean> pred = x => x.Error;
      if (dirtyOnly) { pred = x => x.ErrorAndDirty; }
      return ObservableProperties.OfType<IObservablePropertyEx>().Any(pred);
    }
    public Boolean AnyError() { return AnyError(false); }
    #endregion
    #region IValidatable
    /// <summary>
    /// When true, Validate() cannot be called again.
    /// </summary>
    public Boolean Validating { get; private set; }
    /// <summary>
    /// Resets the errors, runs <see cref="_DoValidate"/> and pulses the error states of the observable properties.
    /// </summary>
    public void Validate() {
      // Guards against re-entry; for example, a Validate call made from inside _DoValidate returns
      // at once.
      if (Validating) { return; } // Locked

      using (DisposableAction.Create(() => Validating = true, () => Validating = false)) {
        // Errors are cleared without a pulse and pulsed once at the end, so the UI gets a single
        // update per property after _DoValidate has set new errors.
        ResetErrors(true);

        // Derived
        _DoValidate();

        // Update red light icons for modified fields
        ObservableProperties.OfType<IObservablePropertyEx>().Each(x => { x.ErrorText.Pulse(); x.Error.Pulse(); x.ErrorAndDirty.Pulse(); });
      }
    }
    protected virtual void _DoValidate() { } // Validates only if _DoValidate is implemented with something

    /// <summary>
    /// Emulates UI behaviour during validation without user action and updates red light icons near fields
    /// </summary>
    public void MarkPropertiesHavingErrorAsDirty() {
      // .ErrorAndDirty property  is updated only after user modification occurs
      foreach (var x in ObservableProperties.OfType<IObservablePropertyEx>()) {
        // Properties with an error become dirty so ErrorAndDirty shows them; all others have their
        // dirty flag reset, with a pulse.
        if (x.Error) { x.SetDirty(); }
        else { x.ResetDirty(false); }
      }
    }
    #endregion

    public Boolean IsShared { get { return m_isShared; } }

    /// <summary>
    /// Holds a name, untyped accessors and the owner type. It is ReadOnly only when the setter is
    /// null, which the _Add methods never pass.
    /// </summary>
    public class PropInfo : IPropertyInfo {
      private readonly String m_name;
      private readonly Func<Object, Object> m_getter;
      private readonly Action<Object, Object> m_setter;
      private readonly Type m_ownerType;

      public PropInfo(String name, Func<Object, Object> getter, Action<Object, Object> setter, Type ownerType) {
        m_name = name;
        m_getter = getter;
        m_setter = setter;
        m_ownerType = ownerType;
      }

      public Func<Object, Object> Getter { get { return m_getter; } }
      public Action<Object, Object> Setter { get { return m_setter; } }
      public Boolean ReadOnly { get { return m_setter == null; } }
      public String Name { get { return m_name; } }
      public Type OwnerType { get { return m_ownerType; } }
    }
  }

  public class VwModelWithMessage : VwModel {
    public VwModelWithMessage(Boolean isShared = false) : base(isShared) {}
    public ObservableProperty<UserMessage> UserMessage { get; protected set; }
  }

  /// <summary>
  /// Container which can indicate URGENCY level and similar for the text message
  /// </summary>
  public class UserMessage {
    /// <summary>
    /// The message must be non-empty. Icon defaults to Error and Style is left at its default
    /// value, Popup.
    /// </summary>
    public UserMessage(String message) {
      __.That<PreCondition>().WithId("170405131909").IsNotNullOrEmpty(message, true);
      m_message = message;
      this.Icon = UserMessage.eIcon.Error;
    }
    public static UserMessage New(String message) { return new UserMessage(message); }

    public eIcon Icon { get; private set; }
    public eStyle Style { get; private set; }
    public String Title { get; private set; }
    public String Message { get { return m_message; } }
    private readonly String m_message;

    public UserMessage WithTitle(String title) { __.That<PreCondition>().WithId("210128152109").IsNotNullOrEmpty(title); this.Title = title; return this; }
    public UserMessage WithIcon(eIcon value) { __.That<PreCondition>().WithId("170405133619").IsTrue(EnumUtils.IsValid(value)); this.Icon = value; return this; }
    public UserMessage WithStyle(eStyle value) { __.That<PreCondition>().WithId("170412122600").IsTrue(EnumUtils.IsValid(value)); this.Style = value; return this; }
    /// <summary>
    /// Both toast styles count; Embedded, AskYesNoQuestion and Popup do not.
    /// </summary>
    public Boolean IsToast { get { return Style == eStyle.Toast || Style == eStyle.ToastWithLongDuration; } }

    public override String ToString() { return this.Message ?? String.Empty; }

    public Action OkAction { get; set; }
    public Action CancelAction { get; set; }
    public UserMessage WithOkAction(Action value) { this.OkAction = value; return this; }
    public UserMessage WithCancelAction(Action value) { this.CancelAction = value; return this; }

    /// <summary>
    /// eIcon starts at 1, so default(eIcon) is not a named value; the constructor sets Error for
    /// that reason.
    /// </summary>
    public enum eIcon { Check = 1, Info, Warning, Error, InfoMenu = 5, }
    /// <summary>
    /// ShowMessage is an alias with the same value as Popup.
    /// </summary>
    public enum eStyle { Popup = 0, Toast, ToastWithLongDuration, Embedded, AskYesNoQuestion = 4, ShowMessage = Popup, }
  }
}
