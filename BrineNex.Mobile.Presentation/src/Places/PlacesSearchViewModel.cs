/*
 * Runs an address search against Google Maps autocomplete and place details. Each change of Input
 * goes to a repeated-event suppressor with a 700 ms window, and only events it reports as survived
 * start a fetch, which replaces Items with predictions. Executing SelectPlace with a prediction
 * requests its details and publishes a MyPlace in SelectedPlace. Both requests share a session
 * token that is renewed every ten minutes. An InternetUnreachableException caught by either
 * handler raises InternetUnreachableCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Places
{
	public class PlacesSearchViewModel : VwModel
	{
		public readonly Injectable<IClock> Clock = new Injectable<IClock>();
		public readonly Injectable<IHttpUtils> HttpUtils = new Injectable<IHttpUtils>();
		public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
		public readonly Injectable<IGoogleMapsApiRestMethodFactory> RestMethodFactory = new Injectable<IGoogleMapsApiRestMethodFactory>();
		Tuple<string, DateTime> m_sessionToken;
		/// <summary>
		/// Guards only the Items assignment in the autocomplete callback.
		/// </summary>
		readonly object m_locker;
		readonly RepeatedEventSuppressor<Null, EventArgs<string>> m_eventSuppressor;
		/// <summary>
		/// Source for the current autocomplete request. It is replaced on every fetch so that the
		/// previous request can be cancelled.
		/// </summary>
		CancellationTokenSource m_cancellationTokenSource;

		public ObservableProperty<int> InternetUnreachableCount { get; set; }
		public ObservableProperty<string> Input { get; set; }
		public ObservableProperty<bool> FetchingItems { get; set; }
		public ObservableProperty<List<PlacesResponseDTO.ItemDTO>> Items { get; set; }
		public ObservableProperty<MyPlace> SelectedPlace { get; set; }

		public IMvvmCommand Clear { get; set; }
		public IMvvmCommand SelectPlace { get; set; }

		public PlacesSearchViewModel()
			: base(isShared: false)
		{
			m_locker = new object();
			m_eventSuppressor = new RepeatedEventSuppressor<Null, EventArgs<string>>(millisecs: 700);

			// Enabled only while Input holds non-blank text. Running it empties the text, the
			// predictions and the selection together.
			this.Command(x => x.Clear)
				.DependsOn(x => x.Input)
				.Enabled(model => model.Input.IsNotNullOrBlank())
				.Execute(x =>
				{
					Input.Value = string.Empty;
					Items.Value = new List<PlacesResponseDTO.ItemDTO>();
					SelectedPlace.Value = null;
				});

			// Enabled once Items has at least one entry, and a null list counts as empty. The
			// first command argument must be the chosen prediction.
			this.Command(x => x.SelectPlace)
				.DependsOn(x => x.Items)
				.Enabled(x => x.Items.Value.EmptyIfNull().Any())
				.Execute(_PlaceDetails);

			Input.Changed += _Handle_Text_Changed;
			m_eventSuppressor.Survived += _Handle_EventSuppressor_Survived;
		}

		async void _PlaceDetails(object[] args)
		{
			try
			{
				Check.That<PreCondition>().WithId("190317141212").IsValidIndex(0, args);
				Check.That<PreCondition>().WithId("190317141704").IsInstanceOf<PlacesResponseDTO.ItemDTO>(args[0]);
				var item = (PlacesResponseDTO.ItemDTO)args[0];

				var ip = RestMethodFactory._.Create<PlaceDetailsResponseDTO>(GoogleMapsApiConstants.PlaceDetails_RelativeUrl);
				ip.Parameters[GoogleMapsApiConstants.Input_SessionToken] = _SessionToken;
				ip.Parameters[GoogleMapsApiConstants.Input_ApiKey] = PlacesSearchViewModel.ApyKey;
				ip.Parameters[GoogleMapsApiConstants.Input_Language] = "it";
				ip.Parameters[GoogleMapsApiConstants.Input_Place_Id] = item?.PlaceId;

				var result = await HttpUtils._.RestApiRequest(ip);

				// An empty output or a missing result is treated as unexpected. Only
				// InternetUnreachableException is caught below.
				if (result.Output.IsEmpty)
					throw new UnexpectedStateException("190317141147");

				if (result.Output.Value.Result == null)
					throw new UnexpectedStateException("190317141157");

				// Missing address components become an empty array, so the lookups below simply
				// find nothing.
				var components = result.Output.Value.Result.AddressComponents.EmptyIfNull();
				var route = components.FirstOrDefault(x => x.Types.Contains("route"));
				var streetNumber = components.FirstOrDefault(x => x.Types.Contains("street_number"));

				// Street joins the short names of the route and the number, so "Via Roma" and "5"
				// give "Via Roma, 5". Without a number it is "Via Roma, ", and without a route it
				// is empty.
				var place = new MyPlace
				{
					Latitude = result.Output.Value.Result.Geometry.Location.Latitude,
					Longitude = result.Output.Value.Result.Geometry.Location.Longitude,
					FullAddress = result.Output.Value.Result.ToString(),
					Street = route == null ? string.Empty : route.ShortName + ", " + (streetNumber == null ? string.Empty : streetNumber.ShortName)
				};

				SelectedPlace.Value = place;
			}
			catch (Communications.InternetUnreachableException)
			{
				_IncrementInternetUnreachableCount();
			}
		}

		void _IncrementInternetUnreachableCount()
		{
			InternetUnreachableCount.Value = InternetUnreachableCount.Value + 1;
		}

		string _SessionToken
		{
			get
			{
				// A token made at minute 0 is reused until minute 10, when the next read creates a
				// fresh GUID.
				if (m_sessionToken == null || Clock._.UtcNow >= m_sessionToken.Item2)
				{
					m_sessionToken = new Tuple<string, DateTime>(Guid.NewGuid().ToString(), Clock._.UtcNow.AddMinutes(10));
				}
				return m_sessionToken.Item1;
			}
		}

		async void _Handle_EventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs<string>> e)
		{
			try { await _FetchItems(e.Args.Value); }
			catch (Communications.InternetUnreachableException)
			{
				_IncrementInternetUnreachableCount();
			}
		}

		async Task _FetchItems(string input)
		{
			// Cancels and disposes the previous request's source before handling the newer input,
			// even when the new input is blank.
			if (m_cancellationTokenSource != null)
			{
				m_cancellationTokenSource.Cancel();
				m_cancellationTokenSource.Dispose();
			}

			m_cancellationTokenSource = new CancellationTokenSource();

			// Blank input clears the predictions without calling the service.
			if (string.IsNullOrWhiteSpace(input))
			{
				Items.Value = new List<PlacesResponseDTO.ItemDTO>();
				return;
			}

			var ip = RestMethodFactory._.Create<PlacesResponseDTO>(GoogleMapsApiConstants.PlaceAutocomplete_RelativeUrl);
			ip.Parameters[GoogleMapsApiConstants.Input_SessionToken] = _SessionToken;
			ip.Parameters[GoogleMapsApiConstants.Input_ApiKey] = PlacesSearchViewModel.ApyKey;
			ip.Parameters[GoogleMapsApiConstants.Input_Types] = "address";
			ip.Parameters[GoogleMapsApiConstants.Input_Language] = "it";
			ip.Parameters[GoogleMapsApiConstants.Input_Components] = "country:it";
			ip.Parameters[GoogleMapsApiConstants.Input_Input] = input;
#pragma warning disable 4014
			HttpUtils._.RestApiRequest(ip, cancellationToken: m_cancellationTokenSource.Token).HonorCancellation(m_cancellationTokenSource)
#pragma warning restore 4014
				.AsyncExecuteAtMostOnce(result =>
				{
					lock (m_locker)
					{
						Items.Value = result.Output.Value.Items.EmptyIfNull().ToList();
					}
				});
		}

		private static string ms_apyKey = "YOUR_GOOGLE_MAPS_API_KEY";
		/// <summary>
		/// Shared by every instance. The setter rejects null or empty input and stores the value
		/// trimmed.
		/// </summary>
		public static string ApyKey
		{
			get => ms_apyKey;
			set
			{
				Check.That<PreCondition>().WithId("190317140843").IsNotNullOrEmpty(value);
				ms_apyKey = value.Trim();
			}
		}

		void _Handle_Text_Changed(object sender, EventArgs e)
		{
			// Every change uses the same Null.Instance key, with Input passed as the string
			// payload.
			m_eventSuppressor.NotifyEvent(Null.Instance, new EventArgs<string>(Input));
		}
	}
}
