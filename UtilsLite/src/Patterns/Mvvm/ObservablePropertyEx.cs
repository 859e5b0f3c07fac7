/*
 * Extends an observable value with seven companion properties: dirty flag, error text, error flag,
 * error-and-dirty flag, visibility, enabled flag and label. The companions take their view model
 * and their names from this property. When the view model is set, each companion gets it too and
 * the visibility and enabled flags start true. When the name is set, each companion is named after
 * it and the label starts as that name. Error is computed from ErrorText being non-blank and
 * ErrorAndDirty from Error together with IsDirty, so changing the text flows through both flags,
 * and every accepted change of the value marks it dirty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UtilsLite.Extensions;

namespace UtilsLite.Patterns.Mvvm
{
    public class ObservablePropertyEx<T> :
        ObservableProperty<T>,
        IObservablePropertyEx
    {
        public ObservablePropertyEx()
        {
            // Runs once this property's view model is set; the companions need one of their own
            // because their pulses notify it under their own names.
            ViewModel.Changed += (s,e) =>
            {
                IsDirty.ViewModel.TryInitialize(ViewModel);
                ErrorText.ViewModel.TryInitialize(ViewModel);
                Error.ViewModel.TryInitialize(ViewModel);
                ErrorAndDirty.ViewModel.TryInitialize(ViewModel);
                IsVisible.ViewModel.TryInitialize(ViewModel);
                IsEnabled.ViewModel.TryInitialize(ViewModel);
                Label.ViewModel.TryInitialize(ViewModel);
                
                // Visible and enabled by default; these writes change false to true, so both
                // pulse.
                IsVisible.Value = true;
                IsEnabled.Value = true;
            };

            Name.Changed += (s, e) =>
            {
                IsDirty.Name.TryInitialize(Name + ".IsDirty");
                ErrorText.Name.TryInitialize(Name + ".ErrorText");
                Error.Name.TryInitialize(Name + ".Error");
                ErrorAndDirty.Name.TryInitialize(Name + ".ErrorAndDirty");
                IsVisible.Name.TryInitialize(Name + ".IsVisible");
                IsEnabled.Name.TryInitialize(Name + ".IsEnabled");
                Label.Name.TryInitialize(Name + ".Label");

                // The label shows the property's name until something else is assigned.
                Label.Value = Name.Value;
            };

            // Field initializers have created the companions before this runs. Both evaluations
            // happen at once: with ErrorText null, Error computes false and ErrorAndDirty false,
            // equal to their defaults, so nothing is pulsed before a view model exists.
            ObservablePropertyHelper.Compute(Error)
                .DependsOn(ErrorText)
                .Apply(()=> ErrorText.IsNotNullOrBlank());
            ObservablePropertyHelper.Compute(ErrorAndDirty)
                .DependsOn(Error)
                .DependsOn(IsDirty)
                .Apply(() => Error && IsDirty);
        }

        /// <summary>
        /// Marks the property dirty on every accepted change, including silent ones from
        /// SetValueWithoutPulse and computed writes. Setting IsDirty pulses it, which recomputes
        /// ErrorAndDirty; an unchanged value leaves IsDirty alone.
        /// </summary>
        protected override bool _SetValue(T value, bool pulse)
        {
            bool retVal = base._SetValue(value, pulse);

            if (retVal)
            {
                IsDirty.Value = true;
            }

            return retVal;
        }

        #region IObservablePropertyEx implementation
        private readonly ObservableProperty<bool> m_isVisible =
            new ObservableProperty<bool>();
        private readonly ObservableProperty<bool> m_isEnabled =
            new ObservableProperty<bool>();
        private readonly ObservableProperty<bool> m_isDirty =
            new ObservableProperty<bool>();
        private readonly ObservableProperty<bool> m_error =
            new ObservableProperty<bool>();
        private readonly ObservableProperty<bool> m_errorAndDirty =
            new ObservableProperty<bool>();
        private readonly ObservableProperty<string> m_errorText =
            new ObservableProperty<string>();
        private readonly ObservableProperty<string> m_prompt =
            new ObservableProperty<string>();

        public ObservableProperty<bool> IsDirty
        {
            get { return m_isDirty; }
        }

        public ObservableProperty<string> ErrorText
        {
            get { return m_errorText; }
        }

        public ObservableProperty<bool> Error
        {
            get { return m_error; }
        }

        public ObservableProperty<bool> ErrorAndDirty
        {
            get { return m_errorAndDirty; }
        }

        public ObservableProperty<bool> IsVisible
        {
            get { return m_isVisible; }
        }

        public ObservableProperty<bool> IsEnabled
        {
            get { return m_isEnabled; }
        }

        public ObservableProperty<string> Label
        {
            get { return m_prompt; }
        }

        /// <summary>
        /// The silent path clears IsDirty without raising Changed, so ErrorAndDirty is not
        /// recomputed and keeps its previous value.
        /// </summary>
        public void ResetDirty(bool withoutPulse)
        {
            if (withoutPulse)
            {
                m_isDirty.SetValueWithoutPulse(false);
            }
            else
            {
                m_isDirty.Value = false;
            }
        }

        public void ResetDirty() { ResetDirty(false); }

        public void ResetError(bool withoutPulse)
        {
            // No Changed fires on this path, so the computed Error and ErrorAndDirty are cleared
            // by hand together with the text.
            if (withoutPulse)
            {
                m_error.SetValueWithoutPulse(false);
                m_errorAndDirty.SetValueWithoutPulse(false);
                m_errorText.SetValueWithoutPulse(null);
            }
            else
            {
                // Clearing the text pulses it, which recomputes Error as false and, through
                // Error's pulse, ErrorAndDirty as false.
                m_errorText.Value = null;
            }
        }


        void IObservablePropertyEx.Pulse()
        {
            Pulse();
        }

        public void SetDirty()
        {
            m_isDirty.Value = true;
        }

        /// <summary>
        /// Yields the seven companions in a fixed order; each access starts a new enumeration.
        /// </summary>
        public IEnumerable<IObservableProperty> Children {
            get {
                yield return m_isVisible;
                yield return m_isEnabled;
                yield return m_isDirty;
                yield return m_error;
                yield return m_errorAndDirty;
                yield return m_errorText;
                yield return m_prompt;
            }
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            String errorText = string.Empty;

            // Error text is added only while Error is true, placed after a space following the
            // base Name=value text.
            if (Error)
            {
                sb.Append("Error: ");
                sb.Append(ErrorText);
                errorText = sb.ToString().SurroundWith(
                    Extensions.eSurroundSimbol.RoundBrackets
                );
            }

            return base.ToString() + (!errorText.IsNullOrBlank() ? " " + errorText : "");
        }

        #endregion
    }
}
