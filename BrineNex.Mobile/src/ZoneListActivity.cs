/*
 * Android screen that lists the current gateway's zones from the local database and, depending on
 * a mode passed in the starting intent, lets the user rename zones, open a per-zone temperature
 * screen, or show, hide and rename virtual zones. OnCreate reads the mode and adds one row
 * fragment per zone, each tagged with its zone number. The RunOnce flag in State keeps rows from
 * being added twice when the activity is created again. OnStart fetches preset zone names from the
 * zone proxy into State. Row clicks arrive through the two listener interfaces, and renames go
 * through _RenameZone, which sends either an option index or free text and then updates the row
 * label and local database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Repositories.SQLiteDb;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ZoneListActivity : FragmentActivityBase<ZoneListActivity.State>, ItemWithArrowFragment.IItemClickListener, ItemWithEditDeleteFragment.IItemClickListener
    {
        /// <summary>
        /// Screen mode, carried as its int value in the intent extra; RenameZones is also the
        /// fallback when the extra is absent.
        /// </summary>
        public enum eZoneList { RenameZones, ChangeVirtTemp, ManageVirtZones, ChangeAutoThermoTemp }
        static class IntentKey {
            public static string ZoneListType = "ZoneListType";
        }

        /// <summary>
        /// Screen state held by FragmentActivityBase and read here as _State; RunOnce guards the
        /// fragment-adding code in OnCreate so rows are only added on the first creation.
        /// </summary>
        public class State
        {
            /// <summary>
            /// Culture name recorded in OnCreate and compared with the current system culture in
            /// OnStart before name options are fetched.
            /// </summary>
            public string Culture { get; set; }
            public eZoneList Type { get; set; }
            public bool RunOnce { get; set; }
            /// <summary>
            /// Preset zone names, from the server or from the stored name data item; a name's
            /// position in this list is the value written to the gateway.
            /// </summary>
            public List<string> NameOptions { get; set; }
        }

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
        public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();
        public readonly Injectable<IZoneProxy> ZoneProxy = new Injectable<IZoneProxy>();
        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

        /// <summary>
        /// Zones of the current gateway; _GenerateEditDeleteTabs reloads it, and the add button
        /// picks the next hidden zone from it.
        /// </summary>
        IList<Zone> _Zones;
        PlantFeatures _PlantFeatures;
        /// <summary>
        /// Edit/delete rows currently added, so a rebuild can remove them before adding fresh ones.
        /// </summary>
        List<ItemWithEditDeleteFragment> itemWithEditDeleteFragments = new List<ItemWithEditDeleteFragment>();

        public override string ScreenName { get { return ScreenClassName.Value.ZoneList; } }

        /// <summary>
        /// The mode travels as an int extra and OnCreate casts it back to eZoneList.
        /// </summary>
        public static void StartMe(Context context, eZoneList type)
        {
            var intent = new Intent(context, typeof(ZoneListActivity));
            intent.PutExtra(IntentKey.ZoneListType, (int)type);
            context.StartActivity(intent);
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.ZoneListActivityLayout);
            _SetToolbarAsActionBar(true);

            // A missing extra gives RenameZones, which the default branch of the switch below
            // handles.
            _State.Type = (eZoneList)Intent.GetIntExtra(IntentKey.ZoneListType, (int)eZoneList.RenameZones);
            _State.Culture = AppEnvironment.Value.SystemCulture.Name;

            // Zones and features are loaded before the switch because every branch builds names
            // from them.
            _Zones = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId);
            _PlantFeatures = Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId);
            var parent = FindViewById<LinearLayout>(Resource.Id.layout_parent);
            switch (_State.Type) {
                case eZoneList.ChangeVirtTemp:
                    {
                        _SetActionBarTitle(Resources.GetString(Resource.String.TitleDesiredVirtualRoomTemperature));
                        var oldParagraph = FindViewById<TextView>(Resource.Id.settings_paragraph_1);
                        oldParagraph.Visibility = ViewStates.Gone;
                        if (!_State.RunOnce)
                        {
                            _State.RunOnce = true;
                            var ft = SupportFragmentManager.BeginTransaction();
                            var defaultName = _DefaultZoneName(_PlantFeatures);
                            // Only visible zones for which IsOpModeFlowOffsetTemp returns true get
                            // a row; the tag is the zone number so _RenameZone can find the row
                            // later by FindFragmentByTag.
                            var zones = _Zones.Where(x => !x.IsHidden && VirtualZonesHelper.Value.IsOpModeFlowOffsetTemp(_PlantFeatures.GatewayId, x.ZoneNumber));
                            foreach (var item in zones) {
                                var name = ZoneHelper.NameOrDefault(item, defaultName);
                                var id = item.ZoneNumber;
                                var frag = ItemWithArrowFragment.NewIstance(id, name, null, true);
                                ft.Add(parent.Id, frag, id.ToString());
                            }
                            ft.Commit();
                        }
                    }
                    break;
                case eZoneList.ManageVirtZones:
                    {
                        var oldParagraph = FindViewById<TextView>(Resource.Id.settings_paragraph_1);
                        oldParagraph.Visibility = ViewStates.Gone;
                        _SetActionBarTitle(Resources.GetString(Resource.String.MenuVirtualZone));
                        // The button and its handler are set up on every creation, before the
                        // list is built.
                        BtnAddNewVirtualZone = FindViewById<Button>(Resource.Id.activity_btn_add_virtual_zone);
                        BtnAddNewVirtualZone.Click += BtnAddNewVirtualZone_Click;
                        // On first creation the rows are built; otherwise the edit/delete
                        // fragments already in the fragment manager are collected into the list so
                        // a later rebuild can remove them.
                        if (!_State.RunOnce)
                        {
                            _State.RunOnce = true;
                            _GenerateEditDeleteTabs();
                        }
                        else
                            itemWithEditDeleteFragments.AddRange(SupportFragmentManager.Fragments.OfType<ItemWithEditDeleteFragment>());
                    }
                    break;
                case eZoneList.ChangeAutoThermoTemp:
                    {
                        _SetActionBarTitle(Resources.GetString(Resource.String.MenuChangeTemperatures));
                        var oldParagraph = FindViewById<TextView>(Resource.Id.settings_paragraph_1);
                        oldParagraph.Visibility = ViewStates.Gone;
                        if (!_State.RunOnce)
                        {
                            _State.RunOnce = true;
                            var ft = SupportFragmentManager.BeginTransaction();
                            var defaultName = _DefaultZoneName(_PlantFeatures);
                            // All visible zones, with no operating-mode filter, unlike
                            // ChangeVirtTemp.
                            var zones = _Zones.Where(x => !x.IsHidden);
                            foreach (var item in zones) {
                                var name = ZoneHelper.NameOrDefault(item, defaultName);
                                var id = item.ZoneNumber;
                                var frag = ItemWithArrowFragment.NewIstance(id, name, null, true);
                                ft.Add(parent.Id, frag, id.ToString());
                            }
                            ft.Commit();
                        }
                    }
                    break;
                default:
                    {
                        _SetActionBarTitle(Resources.GetString(Resource.String.TitleZones));
                        if (!_State.RunOnce) {
                            _State.RunOnce = true;
                            var ft = SupportFragmentManager.BeginTransaction();
                            var defaultName = _DefaultZoneName(_PlantFeatures);
                            // RenameZones lists every zone, hidden ones included.
                            foreach (var item in _Zones) {
                                var name = ZoneHelper.NameOrDefault(item, defaultName);
                                var id = item.ZoneNumber;
                                var frag = ItemWithArrowFragment.NewIstance(id, name, null, true);
                                ft.Add(parent.Id, frag, id.ToString());
                            }
                            ft.Commit();
                        }
                    }
                    break;
            }
        }

        protected override async void OnStart()
        {
            base.OnStart();
            // Options are fetched when none are held, or when the culture recorded in OnCreate
            // equals the current system culture; with options present and a different culture,
            // nothing is fetched.
            if (_State.NameOptions == null || Equals(_State.Culture, AppEnvironment.Value.SystemCulture.Name)) {
                try {
                    var result = await ZoneProxy.Value.NameOptions(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, AppEnvironment.Value.SystemCulture, System.Threading.CancellationToken.None);
                    if (result.Success) {
                        // A successful call with a null result stores an empty list, which
                        // _EditZoneNameClick treats like no options and so falls back to the
                        // free-text editor.
                        _State.NameOptions = result.Result ?? new List<string>();
                        return;
                    }
                    // A failed result clears the options, so name editing uses the free-text
                    // screen.
                    _State.NameOptions = null;
                }
                catch (Communications.InternetUnreachableException) {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.MsgNoWiFi), null);
                }
            }
        }


        /// <summary>
        /// Removes the current edit/delete rows and, in the same transaction, adds one per visible
        /// zone in ascending zone number, after reloading zones from the database.
        /// </summary>
        void _GenerateEditDeleteTabs() { 
            var parent = FindViewById<LinearLayout>(Resource.Id.layout_parent);
            var ft = SupportFragmentManager.BeginTransaction();
            var defaultName = _DefaultZoneName(_PlantFeatures);
            if (itemWithEditDeleteFragments.Any()) {
                foreach (var fragment in itemWithEditDeleteFragments) {
                    ft.Remove(fragment);
                }
                itemWithEditDeleteFragments.Clear();
            }

            _Zones = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId);
            // The last argument passed below is true only for the highest-numbered visible zone
            // and only when at least two zones are visible; e.g. visible zones 1, 2, 3 give true
            // only for zone 3, and a lone zone 1 gives false.
            var lastVisibleZoneNumber = _Zones.Where(x => !x.IsHidden).OrderBy(x => x.ZoneNumber).Last().ZoneNumber;
            var zones = _Zones.Where(x => !x.IsHidden).OrderBy(x => x.ZoneNumber);
            foreach (var item in zones) {
                var name = ZoneHelper.NameOrDefault(item, defaultName);
                var id = item.ZoneNumber;
                var frag = ItemWithEditDeleteFragment.NewIstance(id, name, null, true, ((lastVisibleZoneNumber == id) && zones.Count() > 1/*at least 2 zones is required*/));
                ft.Add(parent.Id, frag, id.ToString());
                itemWithEditDeleteFragments.Add(frag);
            }
            ft.Commit();
            // The add button is shown only while some zone is still hidden, since adding a zone
            // unhides one.
            BtnAddNewVirtualZone.Visibility = (_Zones.Any(x => x.IsHidden)) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Static and given the activity explicitly, because the result callbacks pass the instance
        /// in. Shows the loading screen, sends the new name, and on success updates the row label
        /// and the cached zone.
        /// </summary>
        static async Task _RenameZone(ZoneListActivity self, string zoneName, int zoneNumber)
        {
            self.RunOnUiThread(() => LoadingActivity.ShowOrHide(self, true));
            try {
                IResultInfo<Null> zoneServiceResult = null;
                DataItem oldUserData = null;

                var plantFeat = self.Database.Value.PlantFeatures.TryGet(self.AppState.Value.CurrentGatewayId);
                // Missing plant features count as having no zone names.
                var hasZoneNames = plantFeat?.HasZoneNames == true;
                var zone = self.Database.Value.Zones.TryGet(self.AppState.Value.CurrentGatewayId, zoneNumber);

                if (hasZoneNames && self._State.NameOptions != null && self._State.NameOptions.Contains(zoneName)) {
                    // When no name item is stored yet, one is created locally. The chosen name is
                    // stored as its index in NameOptions. A name not in the list is sent as free
                    // text instead.
                    var dataItem = self.Database.Value.DataItems.TryGet(self.AppState.Value.CurrentGatewayId, zoneNumber, eDataItemId.Obj65_Name_TU) 
                        ?? DataItem.CreateZoneName(self.AppState.Value.CurrentGatewayId, zoneNumber, self._State.NameOptions.IndexOf(zoneName));
                    // The request carries the option index; e.g. options [A, B, C] and the name B
                    // send 1.
                    var set = SetDataItem.New(dataItem, self._State.NameOptions.IndexOf(zoneName));
                    // The copy holding the new value is written to the local database only after
                    // the server accepts it, so the cached item stays unchanged on failure.
                    oldUserData = dataItem.CloneMe();
                    oldUserData.Value = set.Value;
                    zoneServiceResult = await self.DataItemService.Value.SetItems(self.AppState.Value.AuthToken, self.AppState.Value.CurrentGatewayId, new List<SetDataItem> { set }, System.Threading.CancellationToken.None);
                    if (zoneServiceResult.Success)
                        self.Database.Value.DataItems.AddOrUpdate(oldUserData);
                    oldUserData = null;
                }
                else {
                    // Free-text path: the name string itself is sent through the zone service.
                    zoneServiceResult = await self.ZoneService.Value.RenameZone(self.AppState.Value.AuthToken, self.AppState.Value.CurrentGatewayId, zoneNumber, zoneName, System.Threading.CancellationToken.None);
                }
                if (zoneServiceResult.Success) {
                    // Rows are tagged with their zone number, so the shown label changes in place
                    // without rebuilding the list.
                    var fragment = self.SupportFragmentManager.FindFragmentByTag(zoneNumber.ToString());
                    if (fragment != null) {
                        fragment.View.FindViewById<TextView>(Resource.Id.txt_item_name).Text = zoneName;
                    }
                    // The local zone record is updated only if it was found before the call.
                    if (zone != null) {
                        zone.Name = zoneName;
                        self.Database.Value.Zones.AddOrUpdate(zone);
                    }
                }
                // The loading screen is hidden both on success and on a failed result.
                self.RunOnUiThread(() => LoadingActivity.ShowOrHide(self, false));
                zone = null;
            }
            catch (Communications.InternetUnreachableException) {
                // On the unreachable case a no-WiFi message is shown and the loading screen is
                // hidden; the name is left unchanged.
                self.MessageBox.Value.ShowInfo(self, self.Resources.GetString(Resource.String.MsgNoWiFi), null);
                self.RunOnUiThread(() => LoadingActivity.ShowOrHide(self, false));
            }
        }

        /// <summary>
        /// Label for zones without a name: the room label for plants without virtual zones, the
        /// zone-zero label otherwise.
        /// </summary>
        string _DefaultZoneName(PlantFeatures features)
        {
            if (!features.HasVirtualZones)
                return Resources.GetString(Resource.String.HeatSettingRoomLabel);
            return Resources.GetString(Resource.String.ZoneZero);
        }

        /// <summary>
        /// Picks the editor: the free-text screen when no name options are known or plant.IsBsb is
        /// true, otherwise a radio list of the options. The chosen name then goes to _RenameZone.
        /// </summary>
        void _EditZoneNameClick(int zoneNumber)
        {
            var zone = Database.Value.Zones.Get(AppState.Value.CurrentGatewayId, zoneNumber);
            var plant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);
            var plantFeatures = Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId);
            var zoneName = ZoneHelper.NameOrDefault(zone, _DefaultZoneName(plantFeatures));

            // With zone names enabled and a stored name item, its option texts replace NameOptions
            // and the current name is the text at the item's value; e.g. value 2 with texts [A, B,
            // C] gives C.
            if (plantFeatures.HasZoneNames) {
                var zoneDataItem = Database.Value.DataItems.TryGet(AppState.Value.CurrentGatewayId, zoneNumber, eDataItemId.Obj65_Name_TU);
                if (zoneDataItem != null) {
                    _State.NameOptions = zoneDataItem.OptionTexts;
                    zoneName = zoneDataItem.OptionTexts[(int)zoneDataItem.Value];
                }
            }

            if ((_State.NameOptions.IsNullOrEmpty()) || plant.IsBsb) {
                var startEditing = new Intent(this, typeof(SettingsStringActivity));
                startEditing.PutExtra(SettingsStringActivity.IntentKeys.Title, Resources.GetString(Resource.String.TitleEditZoneName));
                startEditing.PutExtra(SettingsStringActivity.IntentKeys.Subtitle, Resources.GetString(Resource.String.SubtitleEditZoneName));
                startEditing.PutExtra(SettingsStringActivity.IntentKeys.Hint, Resources.GetString(Resource.String.HintWgEnterZoneName));
                startEditing.PutExtra(SettingsStringActivity.IntentKeys.StartValue, zoneName);
                // Free text is limited to 12 characters.
                startEditing.PutExtra(SettingsStringActivity.IntentKeys.MaxStringSize, 12);
                this.MyStartActivityForResult(startEditing, async (result, output, self) => {
                    if (result != Result.Ok)
                        return;
                    var val = output.GetStringExtra(SettingsStringActivity.ResultIntentKey.Result);
                    // Cancelled or unchanged input sends nothing.
                    if (val == zoneName)
                        return;
                    // The name is set on the loaded zone first so NameOrDefault sees the new value
                    // and can substitute the default label.
                    zone.Name = val;
                    var defaultName = _DefaultZoneName(plantFeatures);
                    var nameOrDefault = ZoneHelper.NameOrDefault(zone, defaultName);
                    await _RenameZone((ZoneListActivity)self, nameOrDefault, zoneNumber);
                });
            }
            else {
                // Each option's index becomes the radio item id, which comes back as the result.
                var options = _State.NameOptions.Select((x, index) => new RadioButtonActivity.Item(index, x, null)).ToList();
                var changeWarmingTime = RadioButtonActivity.BuildIntent(this, zoneName, Resources.GetString(Resource.String.WgControllerZoneName), options, _State.NameOptions.IndexOf(zoneName), true, "zone-name-");
                this.MyStartActivityForResult(changeWarmingTime, async (result, output, self) => {
                    // -1 means no selection was returned; the same name as before is also ignored
                    // below.
                    var idx = output.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
                    if (idx == -1)
                        return;
                    if (_State.NameOptions[idx] == zoneName)
                        return;
                    await _RenameZone((ZoneListActivity)self, _State.NameOptions[idx], zoneNumber);
                });
            }
        }

        /// <summary>
        /// Arrow rows: the two temperature modes open the per-zone temperature screen, and other
        /// modes go to name editing.
        /// </summary>
        void ItemWithArrowFragment.IItemClickListener.OnClick(int zoneNumber)
        {
            switch (_State.Type) {
                case eZoneList.ChangeVirtTemp:
                    DesiredVirtualTemperatureActivity.StartMe(this, zoneNumber);
                    break;
                case eZoneList.ChangeAutoThermoTemp:
                    DesiredAutoThermoTempActivity.StartMe(this, zoneNumber);
                    break;
                default:
                    _EditZoneNameClick(zoneNumber);
                    break;
            }
        }

        /// <summary>
        /// Edit opens the name editor; Delete, after confirmation, hides the zone on the gateway
        /// and rebuilds the rows only if that call succeeds.
        /// </summary>
        void ItemWithEditDeleteFragment.IItemClickListener.OnClick(int zoneNumber, ItemWithEditDeleteFragment.eActionType actionType)
        {
            switch (actionType) {
                case ItemWithEditDeleteFragment.eActionType.Edit:
                    _EditZoneNameClick(zoneNumber);
                    break;
                case ItemWithEditDeleteFragment.eActionType.Delete:
                    MessageBox.Value.ShowConfirm(this, GetString(Resource.String.MsgDeleteZoneSettings), async () => {
                        var cancellationTokenSource = new System.Threading.CancellationTokenSource();
                        // The wait dialog gets the same token source as the request and is
                        // disposed when the block ends.
                        using (MessageBox.Value.ShowWait(this, cancellationTokenSource))
                        {
                            var result = await ZoneService.Value.SetIsHidden(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, zoneNumber, true, cancellationTokenSource.Token);
                            if (result.Success)
                                _GenerateEditDeleteTabs();
                        }
                    }, null, GetString(Resource.String.BtnDelete), GetString(Resource.String.No), GetString(Resource.String.Yes));
                    break;
            }
        }

        /// <summary>
        /// Looked up and wired in OnCreate only in ManageVirtZones mode; _GenerateEditDeleteTabs
        /// sets its visibility, so it runs only in that mode.
        /// </summary>
        Button BtnAddNewVirtualZone;
        void BtnAddNewVirtualZone_Click(object sender, EventArgs e)
        {
            MessageBox.Value.ShowConfirm(this, GetString(Resource.String.MsgAddNewVirtZone), async () => {
                var cancellationTokenSource = new System.Threading.CancellationTokenSource();
                using (MessageBox.Value.ShowWait(this, cancellationTokenSource))
                {
                    // Unhides the lowest-numbered hidden zone in _Zones, e.g. hidden zones 4 and 5
                    // pick 4; _Zones is the list last loaded by OnCreate or
                    // _GenerateEditDeleteTabs.
                    var nextZoneToShow = _Zones.Where(x => x.IsHidden).OrderBy(x => x.ZoneNumber).First();
                    var result = await ZoneService.Value.SetIsHidden(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, nextZoneToShow.ZoneNumber, false, cancellationTokenSource.Token);

                    if (result.Success)
                    {
                        // Rows are rebuilt first so the new zone appears, then the name editor
                        // opens for it.
                        _GenerateEditDeleteTabs();
                        _EditZoneNameClick(nextZoneToShow.ZoneNumber);
                    }
                }
            }, null, GetString(Resource.String.BtnAdd), GetString(Resource.String.No), GetString(Resource.String.Yes));
        }
    }
}
