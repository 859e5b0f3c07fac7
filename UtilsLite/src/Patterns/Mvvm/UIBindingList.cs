/*
 * Keeps a list of bindings between one view model's observable properties, or its commands'
 * enabled states, and UI elements, and pushes values in either direction. Binding returns a
 * builder that becomes a binding only when its Add is called. PropagateModelChangesToUI refreshes
 * the bindings named by a change notification. PropagateUIChangesToModel writes UI values back
 * unless a RefreshUI pass is running. m_count counts both Binding calls and direct Add calls, so
 * the assertions fail when a builder was created but never added. While RefreshUI pushes every
 * binding to the UI it sets m_refreshingUI, so any PropagateUIChangesToModel call made during that
 * push returns without writing.
 */
namespace UtilsLite.Patterns.Mvvm {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UtilsLite.Diagnostics;
  using UtilsLite.Extensions;
  using __ = UtilsLite.Diagnostics.Check;

  public class UIBindingList<TModel> : DiagnosableObject, IUIBindingList where TModel : VwModel {
    public UIBindingList(TModel model) { __.That<PreCondition>().WithId("170401152352").IsNotNull(model); m_model = model; }

    /// <summary>
    /// m_count goes up here, before the binding exists; it matches m_list.Count again only after
    /// the returned builder's Add runs.
    /// </summary>
    public TwoWayBindingBuilder<TProp> Binding<TProp>(Func<TModel, ObservableProperty<TProp>> propGetter) { m_count++; return new TwoWayBindingBuilder<TProp>(this, propGetter); }
    /// <summary>
    /// Command bindings are one-way: the built binding reads the command's Enabled property and has
    /// no model-side action.
    /// </summary>
    public OneWayBindingBuilder<Boolean> Binding(Func<TModel, IMvvmCommandBase> cmdGetter) { m_count++; return new OneWayBindingBuilder<Boolean>(this, cmdGetter); }

    public void PropagateModelChangesToUI(VwModel source, String propertyName) {
      __.That<Assertion>().WithId("190315100106").IsTrue(m_count == m_list.Count);
      // Notifications raised by any view model other than the bound one are ignored.
      if (!ReferenceEquals(source, m_model)) { return; }

      try {
        // A null or blank name refreshes every binding. Otherwise only bindings with that
        // PropertyName are refreshed; for example, "Name" updates only the bindings built for the
        // Name property.
        if (StringEx.IsNullOrBlank(propertyName)) {
          m_list.Each(x => x.ToUIElement());
        } else {
          m_list.Where(x => x.PropertyName == propertyName).Each(x => x.ToUIElement());
        }
      }
      catch (Exception e) {
        ExceptionManager.Manage(e);
        // With SuppressExceptions false the exception is reported and then rethrown; with it true,
        // it is only reported.
        if (!VwModel.SuppressExceptions) { ExceptionHelper.PreserveStackTrace(e); throw; }
      }
    }

    public void PropagateUIChangesToModel() {
      if (m_refreshingUI) { return; }

      __.That<Assertion>().WithId("190315100036").IsTrue(m_count == m_list.Count);
      foreach (var i in m_list) { i.ToModelProperty(); }
    }

    public void PropagateUIChangesToModel(Func<String, Boolean> predicate) {
      __.That<PreCondition>().WithId("170516120025").IsNotNull(predicate);
      if (m_refreshingUI) { return; }

      foreach (var i in m_list) {
        if (predicate(i.PropertyName)) { i.ToModelProperty(); }
      }
    }

    VwModel IUIBindingList.Model { get { return m_model; } }

    public TModel Model { get { return m_model; } }
    public Boolean RefreshingUI { get { return m_refreshingUI; } }

    public void RefreshUI() {
      // The first action runs now and the second on dispose, so the flag is cleared even if a
      // command or binding throws.
      using (DisposableAction.Create(
        () => m_refreshingUI = true,
        () => m_refreshingUI = false
      )) {
        // Commands are evaluated first, so the Enabled values pushed to the UI by command bindings
        // are current.
        m_model.Commands.Each(cmd => cmd.Evaluate());
        m_list.Each(x => x.ToUIElement());
      }
    }

    #region Binding builders
    /// <summary>
    /// Holds either a property getter or a command getter, depending on the constructor used; the
    /// getter is applied to the model only when Add builds the binding.
    /// </summary>
    public class OneWayBindingBuilder<TProp> {
      private readonly UIBindingList<TModel> m_bindingList;
      private readonly Func<TModel, ObservableProperty<TProp>> m_propGetter;
      private readonly Func<TModel, IMvvmCommandBase> m_cmdGetter;
      protected Action<TProp> m_toUIElement;
      protected Action<ObservableProperty<TProp>> m_fromUIElement;

      internal OneWayBindingBuilder(UIBindingList<TModel> bindingList, Func<TModel, ObservableProperty<TProp>> propGetter) {
        __.That<PreCondition>().WithId("170402190415").IsNotNull(bindingList)
          .WithId("170402190428").IsNotNull(propGetter);
        m_bindingList = bindingList; m_propGetter = propGetter;
      }
      internal OneWayBindingBuilder(UIBindingList<TModel> bindingList, Func<TModel, IMvvmCommandBase> cmdGetter) {
        __.That<PreCondition>().WithId("170403122001").IsNotNull(bindingList)
          .WithId("170403122004").IsNotNull(cmdGetter);
        m_bindingList = bindingList; m_cmdGetter = cmdGetter;
      }

      public OneWayBindingBuilder<TProp> ToUIElement(Action<TProp> action) { m_toUIElement = action; return this; }

      public void Add() {
        m_bindingList.m_list.Add(_Build());
      }
      private IUIBinding _Build() {
        // A non-null property getter means the property constructor was used. The model-side
        // action stays null unless ToModelProperty was called on the two-way builder.
        if (m_propGetter != null) {
          return new UIBinding<TProp>(
            m_propGetter(m_bindingList.m_model),
            m_toUIElement,
            m_fromUIElement
          );
        }
        return new UIBinding<TProp>(
          m_cmdGetter(m_bindingList.m_model).Enabled,
          m_toUIElement,
          (Action<ObservableProperty<TProp>>)null
        );
      }
    }

    /// <summary>
    /// Adds ToModelProperty for writing UI values back. ToUIElement is hidden with new so that
    /// chained calls keep the two-way builder type.
    /// </summary>
    public class TwoWayBindingBuilder<TProp> : OneWayBindingBuilder<TProp> {
      public TwoWayBindingBuilder(UIBindingList<TModel> bindingList, Func<TModel, ObservableProperty<TProp>> propGetter)
        : base(bindingList, propGetter) {
      }

      public TwoWayBindingBuilder<TProp> ToModelProperty(Action<ObservableProperty<TProp>> action) { m_fromUIElement = action; return this; }
      public new TwoWayBindingBuilder<TProp> ToUIElement(Action<TProp> action) { m_toUIElement = action; return this; }
    }
    #endregion // Binding builders

    #region Fields
    private readonly TModel m_model;
    private readonly List<IUIBinding> m_list = new List<IUIBinding>();
    #endregion // Fields

    /// <summary>
    /// The count and the list grow together here, so the count assertions still hold for bindings
    /// added directly.
    /// </summary>
    public void Add(IUIBinding binding) {
      __.That<PreCondition>().WithId("171019153021").IsNotNull(binding);
      m_count++; m_list.Add(binding);
    }

    #region Fields
    private Boolean m_refreshingUI;
    private Int32 m_count;
    #endregion // Fields
  }
}
