/*
 * Exposes a readable and replaceable DerogaWizardData to any implementing class.
 */
namespace BrineNex.Mobile.Presentation.Derogation
{
    public interface IDerogaWizardDataHolder
    {
        DerogaWizardData DerogaWizardData { get; set; }
    }
}
