/*
 * Stores one IGpsCoords and returns it synchronously or as a completed task; the result is null
 * until a position is set.
 */
using System.Threading.Tasks;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	public class MockGeolocationService : IGeolocationService
		{
		#region Implementation of IGeolocationService

		public void SetPosition(IGpsCoords coords)
			{
			m_coords = coords;
			}

		/// <summary>
		/// Same effect as SetPosition, but returns this so a position can be chained onto
		/// construction.
		/// </summary>
		public MockGeolocationService WithPosition(IGpsCoords coords)
			{
			m_coords = coords;
			return this;
			}

		public Task<IGpsCoords> CurrentPositionAsync()
			{
			return TaskEx.FromResult(m_coords);
			}

		public IGpsCoords CurrentPosition()
			{
			return m_coords;
			}

		#endregion

		#region Data

		private IGpsCoords m_coords;

		#endregion
		}
	}
