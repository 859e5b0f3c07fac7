/*
 * Maps each currency value to the text a view shows for it.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions {
    public interface ICurrencyTextProvider {
        string TextFor(eCurrency currency);
    }
}
