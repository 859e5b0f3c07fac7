using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
	public interface IPredictor
	{
		void Predict(ZoneData zoneData);
	}
}
