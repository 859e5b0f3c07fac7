/*
 * Data contract for a planned maintenance notice that maps snake_case member names to properties
 * and derives its status from the numeric code.
 */
using System.Runtime.Serialization;

namespace BrineNex.Mobile.Entities.Dtos {
	[DataContract]
	public class PlannedMaintenanceDto {
		[DataMember(Name = "code")]
		public int Code { get; set; }

		[DataMember(Name = "message")]
		public string Message { get; set; }

		[DataMember(Name = "scheduled_for")]
		public ulong? PlannedOn { get; set; }

		[DataMember(Name = "updated_on")]
		public ulong? UpdatedOn { get; set; }

		/// <summary>
		/// Excluded from serialization. Code is cast directly, so an unknown code gives an unnamed
		/// enum value.
		/// </summary>
		[IgnoreDataMember]
		public ePlannedMaintenance Status { get { return (ePlannedMaintenance) Code; } }
	}
}
