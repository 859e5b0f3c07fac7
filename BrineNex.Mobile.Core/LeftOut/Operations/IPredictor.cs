/*
 * Declares the single operation that sets a zone's desired room temperature from its current
 * state.
 */
using BrineNex.Common.Communications;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite.Diagnostics;


namespace BrineNex.Mobile.Core.Operations
{
    public partial interface IPredictor
    {
        void Predict(ZoneData zoneData);
    }
}
