/*
 * Picks the DHW settings view model variant, using the cascade-specific subclass only when the
 * caller reports a heat-pump cascade system.
 */
using BrineNex.Mobile.Core.Configuration;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class DhwSettingsViewModelFactory
    {
        public static DhwSettingsViewModel Create(bool isHpCascadeSystem)
        {
            return isHpCascadeSystem ? new HpCascadeDhwSettingsViewModel() : new DhwSettingsViewModel();
        }
    }
}
