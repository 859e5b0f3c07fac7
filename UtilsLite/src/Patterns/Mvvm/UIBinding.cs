/*
 * Connects one UI element to either an observable property or a command through two callbacks.
 * ToUIElement pushes the property's value, or the command's enabled state, into the element.
 * ToModelProperty hands the property to a callback that writes the element's state into it. Each
 * constructor sets one source and leaves the other null.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns.Mvvm
{
    public class UIBinding<TProp> :
        IUIBinding
    {
        private readonly IObservableProperty m_observableProperty;
        private readonly IMvvmCommand m_command;
        private readonly Action<TProp> m_toUIElement;
        private readonly Action<ObservableProperty<TProp>> m_fromUIElement;

        public UIBinding(
            IObservableProperty observableProperty,
            Action<TProp> toUIElement,
            Action<ObservableProperty<TProp>> fromUIElement)
        {
            Check.That<PreCondition>()
                 .WithId("170402151807")
                 .IsNotNull(observableProperty);

            m_observableProperty = observableProperty;
            m_toUIElement = toUIElement;
            m_fromUIElement = fromUIElement;
        }

        public UIBinding(
            IMvvmCommand command,
            Action<TProp> toUIElement,
            Action<ObservableProperty<TProp>> fromUIElement)
        {
            Check.That<PreCondition>()
                 .WithId("170402151807")
                 .IsNotNull(command);

            m_command = command;
            m_toUIElement = toUIElement;
            m_fromUIElement = fromUIElement;
        }

        public void ToUIElement()
        {
            // Either callback may be null, which makes that direction do nothing.
            if (m_toUIElement == null)
            {
                return;
            }

            if (m_observableProperty != null)
            {
                var value = m_observableProperty.Value;
                m_toUIElement((TProp)value);
            }
            else if (m_command != null)
            {
                // For a command, TProp must match the type of the value behind Enabled, or this
                // cast throws.
                object value = m_command.Enabled.Value;
                m_toUIElement((TProp)value);
            }
        }

        public void ToModelProperty()
        {
            if (m_fromUIElement == null)
            {
                return;
            }

            // Command bindings have nothing to write back, so they do nothing here.
            if (m_observableProperty != null)
            {
                // The property must be an ObservableProperty<TProp>, or this cast throws.
                m_fromUIElement((ObservableProperty<TProp>)m_observableProperty);
            }
        }

        public string PropertyName
        {
            get {
                if (m_observableProperty != null)
                {
                    return m_observableProperty.Name;
                }

                // Used when the binding was made for a command, which leaves the property source
                // null.
                return m_command.Name;
            }
        }
    }
}
