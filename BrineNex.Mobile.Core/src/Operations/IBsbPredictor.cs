/*
 * Contract with one void method that runs a prediction over a BsbZoneData instance.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
	public interface IBsbPredictor
	{
		void Predict(BsbZoneData zoneData);
	}
}
