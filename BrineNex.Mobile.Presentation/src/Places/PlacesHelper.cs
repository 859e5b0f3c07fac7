/*
 * Data contracts for JSON from the Google Maps Places service, and for the place the app keeps.
 * Member names map the service's snake_case fields. PlacesResponseDTO carries autocomplete
 * predictions and a status string. PlaceDetailsResponseDTO carries one result with address parts,
 * coordinates and a formatted address. The search view model flattens that result into MyPlace,
 * with coordinates, a full address and a street line.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Mobile.Presentation.Places
{
	[DataContract]
	public class MyPlace
	{
		[DataMember(Name = "lat")]
		public double Latitude { get; set; }

		[DataMember(Name = "lng")]
		public double Longitude { get; set; }

		[DataMember(Name = "fullAddr")]
		public string FullAddress { get; set; }

		[DataMember(Name = "street")]
		public string Street { get; set; }
	}

	[DataContract]
	public class PlaceDetailsResponseDTO
	{
		[DataContract]
		public class ResultDTO
		{
			[DataContract]
			public class AddressComponentDTO
			{
				[DataMember(Name = "long_name")]
				public string LongName { get; set; }

				[DataMember(Name = "short_name")]
				public string ShortName { get; set; }

				/// <summary>
				/// Holds tags such as "route" or "street_number", which the view model searches to
				/// pick the street name and number.
				/// </summary>
				[DataMember(Name = "types")]
				public string[] Types { get; set; }
			}

			[DataContract]
			public class GeometryDTO
			{
				[DataContract]
				public class LocationDTO
				{
					[DataMember(Name = "lat")]
					public double Latitude { get; set; }

					[DataMember(Name = "lng")]
					public double Longitude { get; set; }
				}

				[DataMember(Name = "location")]
				public LocationDTO Location { get; set; }
			}

			[DataMember(Name = "address_components")]
			public AddressComponentDTO[] AddressComponents { get; set; }

			[DataMember(Name = "geometry")]
			public GeometryDTO Geometry { get; set; }

			[DataMember(Name = "formatted_address")]
			public string FormattedAddress { get; set; }

			public override string ToString()
			{
				// A missing location formats as empty, giving " (lat: , lng: )". For example, "Via
				// Roma 1" at 45.1, 9.2 gives "Via Roma 1 (lat: 45.1, lng: 9.2)", with the numbers
				// in the current culture. Trim drops the leading space when the address is null.
				var output = (FormattedAddress ?? string.Empty) + string.Format(" (lat: {0}, lng: {1})", Geometry?.Location?.Latitude, Geometry?.Location?.Longitude);
				return output.Trim();
			}
		}

		[DataMember(Name = "result")]
		public ResultDTO Result { get; set; }
	}


	[DataContract]
	public class PlacesResponseDTO
	{
		[DataContract]
		public class ItemDTO
		{
			[DataContract]
			public class StructuredFormatting
			{
				[DataMember(Name = "main_text")]
				public string Main { get; set; }

				[DataMember(Name = "secondary_text")]
				public string Secondary { get; set; }
			}

			[DataMember(Name = "id")]
			public string Id { get; set; }

			[DataMember(Name = "place_id")]
			public string PlaceId { get; set; }

			[DataMember(Name = "reference")]
			public string Reference { get; set; }

			[DataMember(Name = "structured_formatting")]
			public StructuredFormatting Formatting { get; set; }
		}

		[DataMember(Name = "predictions")]
		public List<ItemDTO> Items { get; set; }

		[DataMember(Name = "status")]
		public string Status { get; set; }
	}
}
