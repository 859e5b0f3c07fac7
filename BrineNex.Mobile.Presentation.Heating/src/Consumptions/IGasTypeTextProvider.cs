/*
 * Supplies display text for each gas type and for each gas energy unit value.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Common.UnitOfMeasures;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions {

    public interface IGasTypeTextProvider {
        string TextFor(eGasType gasType);
        string GasEnergyUnit(eGasEnergyUnit unit);
    }
}
