/*
 * Shows one zone of a plant, identified by the gateway id and zone number extras on the intent.
 * OnCreate builds a title made of the plant name in bold followed by the zone name, and fills the
 * editable zone-name field. The edit button sends that field's text through ZoneService. On
 * success it reloads both plant and zone from the database to rebuild the title; otherwise it
 * shows a message.
 */
#region Using Directives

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
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

#endregion

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditZoneActivity : FragmentActivityBase
    {
        /// <summary>
        /// The plant name is in bold, followed by a non-breaking space and then the zone name.
        /// </summary>
        private const string k_titleFormat = @"<b>{0}</b>&nbsp;{1}";

        /// <summary>
        /// Kept as a field so the rename handler can read the user's text.
        /// </summary>
        private EditText m_txtZoneName;

        // Properties ---------------------------------------------------------------
        #region [AD_Hoc Dependencies]

        [Inject] public IDatabase Database { get; set; }

        [Inject] public IZoneService ZoneService { get; set; }
        #endregion

        #region [DataMembers]
        public class IntentKeys
        {
            // Constants
            public const string GatewayId = "gatewayId";
            public const string ZoneNumber = "zoneNumber";
        }
        #endregion

        public string GatewayId => Intent.GetStringExtra(IntentKeys.GatewayId);
        /// <summary>
        /// A missing extra yields -1, and that value is what gets passed to the database and the
        /// rename call.
        /// </summary>
        public int ZoneNumber => Intent.GetIntExtra(IntentKeys.ZoneNumber, -1);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EditZoneView);
            // The typeface is applied right after inflating, to every view under the content root.
            FontManager.Current.SetTypefaceRecursive(this.FindViewById<View>(Android.Resource.Id.Content));

            var btnZoneProfile = FindViewById<Button>(Resource.Id.btnEditProfile);
            btnZoneProfile.Click += _Handle_Edit_Click;

            var zone = Database.Zones.Get(GatewayId, ZoneNumber);
            // The zoneName string resource is passed to NameOrDefault as its default value.
            var zoneName = zone.NameOrDefault(this.Resources.GetString(Resource.String.zoneName));
            var plant = Database.Plants.TryGet(GatewayId);
            var plantName = plant.NameOrDefault();
            var title = string.Format(k_titleFormat, plantName, zoneName);

            // titolo --
            _SetToolbarAsActionBar();
            SupportActionBar.TitleFormatted = Html.FromHtml(title);

            m_txtZoneName = FindViewById<EditText>(Resource.Id.txtZoneName);
            // The field starts with the same text the title shows, which may be that default.
            m_txtZoneName.Text = zoneName;
        }

        async void _Handle_Edit_Click(object sender, EventArgs e)
        {
            using (var cancelSource = new CancellationTokenSource())
            using (this.MessageBox.Value.ShowWait(this, cancelSource))
            {
                try
                {
                    // The current text is sent for this gateway and zone number, with the token
                    // shared with the wait dialog.
                    var result = await this.ZoneService.RenameZone(this.AppState.Value.AuthToken, GatewayId, ZoneNumber, m_txtZoneName.Text, cancelSource.Token);

                    if (result.Success)
                    {
                        // Both records are read again so the title reflects the stored state after
                        // the rename.
                        var plant = Database.Plants.TryGet(GatewayId);
                        var zone = Database.Zones.TryGet(GatewayId, ZoneNumber);
                        var zoneName = zone.NameOrDefault(this.Resources.GetString(Resource.String.zoneName));

                        var plantName = plant.NameOrDefault();
                        var title = string.Format(k_titleFormat, plantName, zoneName);

                        // titolo --
                        SupportActionBar.TitleFormatted = Html.FromHtml(title);
                    }
                    else
                    {
                        // An unsuccessful result gets a generic communication error, while the
                        // exceptions below get their own messages.
                        this.MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.errCommunication));
                    }
                }
                catch (TaskCanceledException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.infoCommunicationWasCancelled));
                }
                catch (Communications.InternetUnreachableException)
                {
                    this.MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.errClientNetworkFault));
                }
            }
        }
    }
}
