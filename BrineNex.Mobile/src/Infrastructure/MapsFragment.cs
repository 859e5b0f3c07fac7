/*
 * Holds the place of a plant as a MyState built once from Args and shares it with the host
 * activity. NewInstance is the only code that fills m_state, and only Marker, Location and
 * ShowPostalCode feed it. The fragment creates no view of its own. Each OnStart passes the same
 * state object to an activity that implements IStateChangedListener, and GetState returns that
 * object on demand.
 */
using System.Globalization;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// The place of a plant on a map: it starts from the location, marker and camera it is given
    /// and hands its state to the hosting activity (IStateChangedListener) once it is started and
    /// to whoever asks (GetState). Without a map on the device it keeps the place it was given.
    /// </summary>
    public class MapsFragment : Fragment
    {
        /// <summary>
        /// GetState and OnStart both hand out this same instance rather than a copy, so a change
        /// made through one is seen by the other.
        /// </summary>
        private MyState m_state;

        public interface IStateChangedListener
        {
            void OnChanged(MyState state);
        }

        public class MapCircle
        {
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public double Radius { get; set; }
        }

        public class CameraBounds
        {
            public double NeLatitude { get; set; }
            public double NeLongitude { get; set; }
            public double SwLatitude { get; set; }
            public double SwLongitude { get; set; }
        }

        public class Args
        {
            public bool ShowPostalCode { get; set; }
            public bool ShowSeekBar { get; set; }
            public bool UseGpsPosition { get; set; }
            public bool ShowCapText { get; set; }
            public MapCircle Marker { get; set; }
            public CameraBounds Camera { get; set; }
            public LocalizableTexts Texts { get; set; }
            public LocationInfo Location { get; set; }
            /// <summary>
            /// The private setter means the culture can only be set through WithCulture, which
            /// returns the same Args for chaining.
            /// </summary>
            public CultureInfo Culture { get; private set; }

            public Args WithCulture(CultureInfo culture)
            {
                Culture = culture;
                return this;
            }

            public class LocalizableTexts
            {
                public string SubHeader { get; set; }
                public string YourHomeTitle { get; set; }
                public string ToastMessage { get; set; }
                public string SuggestionTitle { get; set; }
            }

            public class LocationInfo
            {
                public string Country { get; set; }
                public string Admin1 { get; set; }
                public string Admin2 { get; set; }
                public string City { get; set; }
                public string PostalCode { get; set; }
                public string Street { get; set; }
            }
        }

        public class MyState
        {
            /// <summary>
            /// Null Latitude and Longitude mean no marker was given. Radius is not nullable and
            /// falls back to 100.
            /// </summary>
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }
            public double Radius { get; set; }
            public string Country { get; set; }
            public string Admin1 { get; set; }
            public string Admin2 { get; set; }
            public string City { get; set; }
            public string PostalCode { get; set; }
            public string Street { get; set; }
        }

        public static MapsFragment NewInstance(Args args)
        {
            // args must not be null, because its Location is read at once. A missing Location
            // becomes an empty LocationInfo, so the address fields end up null without throwing.
            var location = args.Location ?? new Args.LocationInfo();
            // For example, a null Marker with ShowPostalCode false gives null Latitude and
            // Longitude, Radius 100, and a null PostalCode even when Location has one. Camera,
            // Texts and the other flags are not read here.
            return new MapsFragment
            {
                m_state = new MyState
                {
                    Latitude = args.Marker?.Latitude,
                    Longitude = args.Marker?.Longitude,
                    Radius = args.Marker?.Radius ?? 100,
                    Country = location.Country,
                    Admin1 = location.Admin1,
                    Admin2 = location.Admin2,
                    City = location.City,
                    PostalCode = args.ShowPostalCode ? location.PostalCode : null,
                    Street = location.Street
                }
            };
        }

        public MyState GetState()
        {
            return m_state;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Returning null leaves the fragment without a view of its own.
            return null;
        }

        public override void OnStart()
        {
            // The base call comes first. The state is sent on every start, and only when the host
            // activity implements IStateChangedListener.
            base.OnStart();
            (Activity as IStateChangedListener)?.OnChanged(m_state);
        }
    }
}
