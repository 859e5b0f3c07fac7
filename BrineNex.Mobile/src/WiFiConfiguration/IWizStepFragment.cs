/*
 * Wizard step fragment contracts: the base exposes the fragment, model matching and a registration
 * flag, and the generic form adds a typed model.
 */
using AndroidX.Fragment.App;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration
{
  public interface IWizStepFragment : IPropertyChangedListener
  {
    Fragment TheFragment { get; }
    bool HasModel(WizStepModel model);
    bool IsProductRegistrationStep { get; }
  }

  public interface IWizStepFragment<TModel>: IWizStepFragment, IUIBindingListHolder where TModel: WizStepModel
  {
    TModel Model { get; set; }
  }
}
