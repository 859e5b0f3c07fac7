/*
 * Shows and edits one plant, identified by the gateway id passed on the intent. OnCreate only
 * inflates the layout and wires the two buttons. OnStart reloads the plant from the database and
 * fills the bold title, the name field and the location fields. The rename button sends the typed
 * name through PlantService and, on success, rebuilds the title from the stored plant. The other
 * button opens the plant-management web page unless the app is in demo mode.
 */
#region Using Directives

using InternetUnreachableException = BrineNex.Mobile.Communications.InternetUnreachableException;
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

#endregion

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditPlantActivity : FragmentActivityBase
    {
        /// <summary>
        /// The plant name is wrapped in bold tags and later parsed by Html.FromHtml.
        /// </summary>
        private const string k_titleFormat = @"<b>{0}</b>";
        /// <summary>
        /// A location field equal to this marker hides its view instead of showing text. The
        /// comparison runs after ToUpper, so "__undefined__" also counts as undefined.
        /// </summary>
        private const string k_undefinedField = "__UNDEFINED__";

        /// <summary>
        /// Kept as a field because the rename handler reads the text the user typed.
        /// </summary>
        private EditText m_txtPlantName;

        // Properties ---------------------------------------------------------------
        #region [AD_Hoc Dependencies]

        [Inject] public IDatabase Database { get; set; }

        [Inject] public IPlantService PlantService { get; set; }
        #endregion

        #region [DataMembers]
        public class IntentKeys
        {
            // Constants
            public const string GatewayId = "gatewayId";
        }
        #endregion

        /// <summary>
        /// Read from the intent on every access, and null when the extra is absent.
        /// </summary>
        public string GatewayId => Intent.GetStringExtra(IntentKeys.GatewayId);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EditPlantView);

            var btnUserProfile = FindViewById<Button>(Resource.Id.btnEditProfile);
            var btnPlantProfile = FindViewById<Button>(Resource.Id.btnEditPlant);

            // btnEditProfile triggers the rename, and btnEditPlant opens the management page.
            btnUserProfile.Click += _Handle_Edit_Click;
            btnPlantProfile.Click += _Handle_ManagePlant_Click;
        }

        /// <summary>
        /// The plant is loaded here rather than in OnCreate, so the screen refreshes every time the
        /// activity becomes visible again, for instance after returning from the web page.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            var plant = Database.Plants.Get(GatewayId);
            var nameOrDefault = plant.NameOrDefault();
            var title = string.Format(k_titleFormat, nameOrDefault);

            // titolo --
            _SetToolbarAsActionBar(true);
            SupportActionBar.TitleFormatted = Html.FromHtml(title);
            // The typeface is applied to every view under the content root.
            FontManager.SetTypefaceRecursive(this.FindViewById<View>(Android.Resource.Id.Content));

            m_txtPlantName = FindViewById<EditText>(Resource.Id.txtName);
            var txtPlantAddress = FindViewById<TextView>(Resource.Id.txtAddress);
            var txtPlantCity = FindViewById<TextView>(Resource.Id.txtCity);
            var txtPlantCountry = FindViewById<TextView>(Resource.Id.txtCountry);

            // These are cleared first, so a plant without a location shows three empty fields.
            txtPlantAddress.Text = string.Empty;
            txtPlantCity.Text = string.Empty;
            txtPlantCountry.Text = string.Empty;

            //Set name
            m_txtPlantName.Text = plant.NameOrDefault();

            // Set Location ----
            if (plant.Location == null)
            {
                // With no location, the address, city and country views stay visible but empty.
                return;
            }

            //Set Country
            if (plant.Location.Admin2Name.ToUpper() == k_undefinedField)
            {
                // Gone also removes the view's space from the layout.
                txtPlantCountry.Visibility = ViewStates.Gone;
            }
            else
            {
                txtPlantCountry.Text = plant.Location.Admin2Name;
            }

            //SetAddress
            if (plant.Location.Address.ToUpper() == k_undefinedField)
            {
                txtPlantAddress.Visibility = ViewStates.Gone;
            }
            else
            {
                txtPlantAddress.Text = plant.Location.Address;
            }

            //Set City
            if (plant.Location.CityName.ToUpper() == k_undefinedField)
            {
                txtPlantCity.Visibility = ViewStates.Gone;
            }
            else
            {
                txtPlantCity.Text = plant.Location.CityName;
            }
        }

        void _Handle_ManagePlant_Click(object sender, EventArgs e)
        {
            // In demo mode the tap is ignored.
            if (AppState.Value.DemoMode)
                return;

            // The URL is built from the app options and this plant's gateway id.
            WebViewActivity.StartMe(this, AppSettings.Value.ManagePlantUrl(AppState.Value.AppOptions, GatewayId));
        }

        async void _Handle_Edit_Click(object sender, EventArgs e)
        {
            using (var cancelSource = new CancellationTokenSource())
            using (this.MessageBox.Value.ShowWait(this, cancelSource))
            {
                try
                {
                    // The name sent is whatever the name field currently holds, including an empty
                    // string.
                    var result = await this.PlantService.RenamePlant(this.AppState.Value.AuthToken, GatewayId, m_txtPlantName.Text, cancelSource.Token);
                    if (result.Success)
                    {
                        // The title is rebuilt from the database record instead of from the typed
                        // text, so it shows whatever name is stored after the rename.
                        var plant = Database.Plants.TryGet(GatewayId);
                        var title = string.Format(k_titleFormat, plant.NameOrDefault());
                        SupportActionBar.TitleFormatted = Html.FromHtml(title);
                    }
                    else
                    {
                        // An unsuccessful result gets a generic communication error. Cancellation
                        // and lost connectivity are handled separately below.
                        this.MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.errCommunication));
                    }
                }
                catch (TaskCanceledException)
                {
                    // This is reached when the awaited rename is cancelled, for example through
                    // the wait dialog's cancel source.
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.infoCommunicationWasCancelled));
                }
                catch (InternetUnreachableException)
                {
                    this.MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.errClientNetworkFault));
                }
            }
        }

    }
}
