using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
	public partial interface IPredictor
	{
		void Predict(ZoneData zoneData);
	}
}
