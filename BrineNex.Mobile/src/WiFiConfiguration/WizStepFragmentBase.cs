/*
 * Base class for wizard step fragments that binds a step model to Android controls both ways. The
 * constructor takes the model of the current wizard step and assigns it to the subclass's "Model"
 * property through reflection. OnStart refreshes the UI and registers the fragment as the model's
 * listener, and OnStop removes it. On the first start it hooks text, spinner and checkbox events
 * so user edits flow into the model and trigger validation. Model changes are moved to the UI
 * thread, may show a message, are pushed to the controls and then reach the _SafeOnPropertyChanged
 * hook.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Reflection;
using UtilsLite.Wizards;
using UtilsLite.Threading;
using WiFiConfigWizard = BrineNex.Mobile.WiFiConfiguration.Wizards.WiFiConfigWizard;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public abstract class WizStepFragmentBase : FragmentBase, IWizStepFragment, UtilsLite.Patterns.Mvvm.IPropertyChangedListener
    {
        /// <summary>
        /// Makes sure controls are hooked on the first OnStart only.
        /// </summary>
        private bool m_runOnce;
        private readonly WizStepModel m_model;

        protected WizStepFragmentBase()
        {
            // With no current wizard, no model is assigned, and HasModel then matches only null.
            if (WiFiConfigWizard.Current == null)
                return;

            // Uses the first property named "Model" on the runtime type; First throws if the
            // subclass has none.
            var setter = ReflectionHelper
                .Properties(GetType(),
                    prop => prop.Name == "Model")
                .First().Setter;

            m_model = WiFiConfigWizard.Current.CurrentOrStartStep.Model;
            setter(this, m_model);
        }

        #region Lifecycle

        public override void OnStart()
        {
            base.OnStart();
            // The subclass must implement IUIBindingListHolder, or this cast throws.
            var bindingList = ((IUIBindingListHolder)this).UIBindingList;
            bindingList.RefreshUI();
            // Set on every start and cleared in OnStop, so a stopped fragment receives no model
            // callbacks.
            bindingList.Model.PropertyChangedListener = this;

            if (!m_runOnce)
            {
                m_runOnce = true;
                _ListenUIEvents();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            ((IUIBindingListHolder)this).UIBindingList.Model.PropertyChangedListener = null;
        }

        #endregion

        #region INotifyPropertyChanged helpers --------------

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // A detached fragment has no Activity, so the change is dropped.
            if (Activity == null) return;

            if (!ThreadHelper.IsOnMainThread)
            {
                // Runs this same method again on the UI thread, where the main-thread path below
                // handles it.
                Activity.RunOnUiThreadIfRequired(() => OnPropertyChanged(sender, propertyName));
                return;
            }

            // Any exception from the message, UI update or subclass hook goes to ExceptionManager
            // instead of being thrown.
            try
            {
                EventuallyShowMessage(sender, propertyName);
                ((IUIBindingListHolder)this).UIBindingList.PropagateModelChangesToUI(sender, propertyName);
                _SafeOnPropertyChanged(sender, propertyName);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }
        }

        public void EventuallyShowMessage(VwModel model, string propertyName)
        {
            MessageBoxHelper.EventuallyShowMessage(MessageBox.@_, Activity, model, propertyName);
        }

        #endregion

        #region Abstract

        /// <summary>
        /// The default does nothing; subclasses override it to react after the UI has been updated.
        /// </summary>
        protected virtual void _SafeOnPropertyChanged(VwModel sender, string propertyName)
        {
        }

        #endregion

        #region Events hooking

        private void _ListenUIEvents()
        {
            // Searches the whole activity content view, not just this fragment's root, and
            // controls added later are not hooked because this runs once.
            var viewGroup = Activity.FindViewById<ViewGroup>(Android.Resource.Id.Content);
            var ctrls = viewGroup.Descendants();

            ctrls.OfType<EditText>().Each(ctrl =>
            {
                // Removing before adding keeps a control from getting the handler twice.
                ctrl.TextChanged -= _PropagateUIChangesToModel;
                ctrl.TextChanged += _PropagateUIChangesToModel;
            });

            ctrls.OfType<Spinner>().Each(ctrl =>
            {
                ctrl.ItemSelected -= _PropagateUIChangesToModel;
                ctrl.ItemSelected += _PropagateUIChangesToModel;
            });

            ctrls.OfType<CompoundButton>().Each(ctrl =>
            {
                ctrl.CheckedChange -= _PropagateUIChangesToModel;
                ctrl.CheckedChange += _PropagateUIChangesToModel;
            });
        }

        /// <summary>
        /// Any control event copies all UI values into the model and then validates the model.
        /// </summary>
        private void _PropagateUIChangesToModel(object sender, EventArgs e)
        {
            var bindingList = ((IUIBindingListHolder)this).UIBindingList;
            bindingList.PropagateUIChangesToModel();
            bindingList.Model.Validate();
        }

        #endregion

        #region IWizStepFragment ------------

        Fragment IWizStepFragment.TheFragment
        {
            get { return this; }
        }

        /// <summary>
        /// Compares by reference against the model taken in the constructor.
        /// </summary>
        public bool HasModel(WizStepModel model)
        {
            return m_model == model;
        }

        public virtual bool IsProductRegistrationStep => false;

        /// <summary>
        /// Does nothing unless the host is a WifiConfigWizardActivity.
        /// </summary>
        public void SetToolbarTitle(string title)
        {
            if (Activity is WifiConfigWizardActivity ac)
            {
                ac.SetToolbarTitle(title);
            }
        }

        public void SetBackButtonVisible(bool isVisible)
        {
            if (Activity is WifiConfigWizardActivity ac)
            {
                ac.SetBackButtonVisible(isVisible);
            }
        }

        #endregion
    }
}
