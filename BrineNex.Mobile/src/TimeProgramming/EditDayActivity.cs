/*
 * Hosts an Android screen for editing one day's temperature plan inside a local HTML page shown in
 * a WebView. OnCreate reads the day, display options, slice limit and daily plan from intent
 * extras, sizes the page from the screen, and passes the options to the page as a query string.
 * The daily plan goes to the web view client. The add and remove buttons send state requests to
 * the page's script. Save asks the page for its slices, checks the switch count against a limit,
 * and returns the slices as JSON together with the day. The weekly plan is parsed from the intent
 * once and cloned on each use, and the tutorial members report icon positions once layout has
 * placed them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.JsModels;
using BrineNex.Mobile.Presentation.Tutorials;
using JsonGen;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Threading;
using UtilsLite.Web;

namespace BrineNex.Mobile.TimeProgramming
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Theme = "@style/AppTheme")]
    public class EditDayActivity : FragmentActivityBase, ITutorialSubjectEx
    {
        /// <summary>
        /// Day being edited, parsed from the "DayOfWeek" extra and sent back unchanged as "OutDay".
        /// </summary>
        DayOfWeek m_day;
        /// <summary>
        /// Limit on slices with a non-default temperature, used only when the weekly plan is not
        /// extended; it is 0 when the extra is missing.
        /// </summary>
        int m_maxSlices;
        /// <summary>
        /// Options serialized into the page URL; Width and Height are overwritten from the screen
        /// size before that happens.
        /// </summary>
        DailyPlanOptionsJsModel m_options;
        /// <summary>
        /// Cache filled by _WeeklyPlan; callers only ever receive clones of it.
        /// </summary>
        WeeklyPlan m_weeklyPlan;
        
        /// <summary>
        /// Each property looks the view up again on every access, so these properties are valid
        /// only after SetContentView in OnCreate.
        /// </summary>
        Button BtnCancel        { get { return FindViewById<Button>(Resource.Id.BtnCancel); } }
        Button BtnSave          { get { return FindViewById<Button>(Resource.Id.BtnSave);   } }
        TextView TxtToolbarTitle{ get { return FindViewById<TextView>(Resource.Id.TxtToolbarTitle); } }
        ViewGroup LytAdd        { get { return FindViewById<ViewGroup>(Resource.Id.LytAdd); } }
        ViewGroup LytRemove     { get { return FindViewById<ViewGroup>(Resource.Id.LytRemove); } }
        WebView WebView1        { get { return (WebView)FindViewById(Resource.Id.WebView1); } }
        ImageView ImgAdd        { get { return FindViewById<ImageView>(Resource.Id.ImgAdd); } }
        ImageView ImgRemove     { get { return FindViewById<ImageView>(Resource.Id.ImgRemove); } }            
        
        public override string ScreenName => ScreenClassName._.EditDay; 
        
        protected override bool _IgnoreOperationFailed  {                     
            get { return true; }            
        }              
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.EditDayActivity);                       
            var parser = JsonParserRegistry.Parser;
            var strOptions = this.Intent.GetStringExtra("OptionsAsJson");
            // The registry parser is used when it supports the type, and Newtonsoft is the
            // fallback; the same pattern is repeated for every parse and serialize in this class.
            m_options = parser.CanParse<DailyPlanOptionsJsModel>() ? 
                        parser.Parse<DailyPlanOptionsJsModel>(strOptions) : 
                        JsonConvert.DeserializeObject<DailyPlanOptionsJsModel>(strOptions);
            // Must run before _Url, because Width and Height are serialized into the page URL.
            _SetWidthAndHeightOptions();
            m_maxSlices = this.Intent.GetIntExtra("MaxSlices", 0);
            m_day = EnumHelper<DayOfWeek>.Parse(this.Intent.GetStringExtra("DayOfWeek"));
            // DayNames is indexed by the enum's numeric value, so Sunday maps to 0.
            var titleText = SystemCulture.Current.DateTimeFormat.DayNames[(int)m_day];
            // The title is upper-cased for every language except Chinese.
            if (SystemCulture.Current.TwoLetterISOLanguageName.ToUpper() != "ZH")
                titleText = titleText.ToUpper();

            BtnCancel.Click += _Handle_Cancel_Click;
            BtnSave.Click += _Handle_Save_Click;
            TxtToolbarTitle.Text = titleText;                        
            LytAdd.Click += _Handle_Add_Click;
            LytRemove.Click += _Handle_Remove_Click;            
            
            WebView1.SetBackgroundColor(Color.Transparent);
            WebView1.LoadUrl(_Url());
            if (WebView1.Settings != null)
            {
                WebView1.Settings.JavaScriptEnabled = true;
                WebView1.Settings.UseWideViewPort = true;
                WebView1.Settings.LoadWithOverviewMode = true;
            }
            var strDailyPlan = this.Intent.GetStringExtra("DailyPlanAsJson");
            var dailyPlan = parser.CanParse<DailyPlanJsModel>() ? 
                            parser.Parse<DailyPlanJsModel>(strDailyPlan) : 
                            JsonConvert.DeserializeObject<DailyPlanJsModel>(strDailyPlan);            
            // The daily plan is parsed here and handed to the web view client, which is installed
            // after the load has been requested.
            WebView1.SetWebViewClient(new EditDayWebViewClient(dailyPlan));
        }                
        /// <summary>
        /// Serializes the options as compact JSON and adds them, escaped with Uri.EscapeDataString,
        /// as the "json" parameter of the bundled dailyView page URL.
        /// </summary>
        string _Url()
        {                         
            var qs = new QueryStringBuilder(Uri.EscapeDataString);
            var serializer = JsonSerializerRegistry.Serializer;
            var strOptions = serializer.CanSerialize(m_options.GetType()) ? 
                             serializer.Serialize(m_options, isDataContract:false) : 
                             JsonConvert.SerializeObject(m_options, Formatting.None);
            qs.AddOrReplace("json", strOptions);            
            var url = $"file:///android_asset/web/dailyView/index.html" + qs;
            return url;
        }
        /// <summary>
        /// On a 1280x720 usable screen this gives a Width of 1180 and a Height of 720 - 25 - 80 -
        /// 50 = 565.
        /// </summary>
        void _SetWidthAndHeightOptions()
        {
            const int WIDTH_MARGIN  = 100;                        
            const int HEIGHT_MARGIN = 50;            
            const int FOOTER_HEIGHT = 80;            
            const int TOP_HEIGHT    = 25;
            var size = UtilsLite.Droid.ActivityHelper.ScreenSize(this, excludeStatusBar:true);            
            m_options.Width  = size.X - WIDTH_MARGIN;            
            m_options.Height = size.Y - TOP_HEIGHT - FOOTER_HEIGHT - HEIGHT_MARGIN;                        
        }        
        /// <summary>
        /// Turns the page's list of start times into from/to slices: each slice ends where the next
        /// one starts, and the temperature is mapped to an id by the weekly plan's converter.
        /// </summary>
        IEnumerable<DaySlice> _ToDailySlices(IEnumerable<DailySliceJsModel> source)
        {                        
            Check.That<PreCondition>().WithId("171114154934").IsNotNull(source);
            var result = new List<DaySlice>();
            var weeklyPlan = _WeeklyPlan();
            // The culture is fixed so that start times parse the same way on every device locale.
            var ci = System.Globalization.CultureInfo.GetCultureInfo("it-IT");
            // The sentinel appended at the end lets the last real slice end at 24 hours. Because
            // it only ever appears as "next", its own From is never parsed.
            var dummy = new DailySliceJsModel{ From = "24:00", Temp = weeklyPlan.DefaultTemperature() };            
            var data = source.Concat(dummy.Enumerate()).ToArray();
            // Example: given {06:00, A} and {22:00, B}, the loop yields 06:00–22:00 at A, then
            // 22:00–24:00 at B. An empty source yields an empty list because the loop never runs.
            for (var idx = 1; idx < data.Length; ++idx)
            {
                var current = data[idx - 1];
                var next = data[idx];
                var from = current.From.FromShortTimeString(ci);
                var to = TimeSpan.FromHours(24);
                if (next != dummy)
                    to = next.From.FromShortTimeString(ci); 
                var temp = weeklyPlan.Convert.ToId(current.Temp);
                result.Add(new DaySlice(from, to, temp));
            }
            return result;
        }
        /// <summary>
        /// Parses the packed weekly plan from the intent on first use and caches it. A clone is
        /// returned so that callers can modify the plan without changing the cache.
        /// </summary>
        WeeklyPlan _WeeklyPlan()
        {
            if (m_weeklyPlan != null)
                return m_weeklyPlan.Clone();
            var parser = JsonParserRegistry.Parser;
            var strJsonPacked = this.Intent.GetStringExtra("WeeklyPlanAsJson");
            var packed = parser.CanParse<PackedWeeklyPlan>() ? 
                         parser.Parse<PackedWeeklyPlan>(strJsonPacked) : 
                         JsonConvert.DeserializeObject<PackedWeeklyPlan>(strJsonPacked);
            m_weeklyPlan = packed.ToWeeklyPlan(null);
            return m_weeklyPlan.Clone();
        }
        /// <summary>
        /// Reads the slices from the page, validates them, and returns them to the caller. When the
        /// count exceeds the limit, a message is shown and the activity stays open.
        /// </summary>
        async void _Handle_Save_Click(object sender, EventArgs e)
        {
            var request = new JavascriptRequest<JavascriptRequest.Response<List<DailySliceJsModel>>>(JavascriptRequest.eVerb.Execute, "slices");            
            var webView1 = (WebView)FindViewById(Resource.Id.WebView1);
            var response = await request.Execute(webView1, Null.Instance);
            Check.That<Assertion>().WithId("170824093124").IsTrue(response.Success);            
            var weeklyPlan = _WeeklyPlan();
            // In extended mode the edited day is written into a cloned plan only to count
            // switches. That clone is then discarded, and the raw page data is what gets returned.
            if (weeklyPlan.IsExtended)
            {
                var slices = _ToDailySlices(response.Data);                                
                var dailyPlan = weeklyPlan[m_day];
                dailyPlan.Clear();
                slices.Each(x => dailyPlan.Add(x));
                var extended = ExtendedWeeklyPlan.FromWeeklyPlan(weeklyPlan);
                // The count is taken from the extended form of the day, not from the number of
                // slices, and compared with the plan's MaxDailySwitches.
                var nSwitches = extended.Days[m_day].Count;
                if (nSwitches > weeklyPlan.MaxDailySwitches)
                {
                    MessageBox._.ShowInfo(this, Resources.GetString(Resource.String.thereAreTooManySwitches), null);
                    return;
                }
            }
            else
            {
                // Here we have a daily plan in non-extended format.
                // This implies that we cannot have more than m_maxSlices user assigned temperatures.
                var nOfTempSlices = response.Data.Count(x => x.Temp != m_options.DefaultTemp);
                if (nOfTempSlices > m_maxSlices)
                {
                    MessageBox._.ShowInfo(this, Resources.GetString(Resource.String.thereAreTooManySwitches), null);
                    return;
                }
            }
            // The keys match IntentKeys.OutJson and IntentKeys.OutDay, which the caller uses to
            // read the result.
            var result = new Intent();
            var serializer = JsonSerializerRegistry.Serializer;
            var strOut = serializer.CanSerialize(response.Data.GetType()) ? 
                         serializer.Serialize(response.Data, isDataContract:false) : 
                         JsonConvert.SerializeObject(response.Data);
            result.PutExtra("OutJson", strOut);
            result.PutExtra("OutDay", m_day.ToString());
            SetResult(Result.Ok, result);
            Finish();
        }        
        /// <summary>
        /// Closes the activity without any result data.
        /// </summary>
        void _Handle_Cancel_Click(object sender, EventArgs e)
        {            
            SetResult(Result.Canceled);
            Finish();
        }        
        /// <summary>
        /// Tells the page's script to enter remove mode through a "state" Set request; the response
        /// carries no data, and only success is asserted.
        /// </summary>
        async void _Handle_Remove_Click(object sender, EventArgs e)
        {
            var request = new JavascriptRequest<JavascriptRequest.Response<Null>>(JavascriptRequest.eVerb.Set, "state");            
            var webView1 = (WebView)FindViewById(Resource.Id.WebView1);            
            var response = await request.Execute(webView1, new { Action = "remove" });
            Check.That<Assertion>().WithId("200218172429").IsTrue(response.Success);
        }
        /// <summary>
        /// Shows a hint toast, then tells the page's script to enter add mode with the same kind of
        /// "state" request.
        /// </summary>
        async void _Handle_Add_Click(object sender, EventArgs e)
        {            
            var msg = Resources.GetString(Resource.String.tutor_add_slice);
            MessageBox._.ShowToast(this, msg, false);
            var request = new JavascriptRequest<JavascriptRequest.Response<Null>>(JavascriptRequest.eVerb.Set, "state");  
            var webView1 = (WebView)FindViewById(Resource.Id.WebView1);            
            var response = await request.Execute(webView1, new {Action="add"});
            Check.That<Assertion>().WithId("200218172435").IsTrue(response.Success);            
        }                
        
        #region ITutorialSubject               
        /// <summary>
        /// Tutorial mode needs no changes on this screen, so both members do nothing.
        /// </summary>
        public void EnterTutorialMode() { }
        public void ExitTutorialMode() { }
        
        /// <summary>
        /// DayPart0 is the add icon's bottom-left corner and DayPart1 is the remove icon's
        /// bottom-right corner, both in screen coordinates. The coordinate array is reused for the
        /// second lookup.
        /// </summary>
        public Dictionary<ePoi, Coords> Pois()
        {
            var result = new Dictionary<ePoi,Coords>();                                    
            var coords = new int[2];
            ImgAdd.GetLocationOnScreen(coords);
            var cornerTopRightX = coords[0];
            var cornerTopRightY = coords[1] + ImgAdd.Height;                               
            result.Add(ePoi.DayPart0, new Coords(cornerTopRightX, cornerTopRightY));

            ImgRemove.GetLocationOnScreen(coords);     
            cornerTopRightX = coords[0] + ImgRemove.Width;
            cornerTopRightY = coords[1] + ImgRemove.Height;            
            result.Add(ePoi.DayPart1, new Coords(cornerTopRightX, cornerTopRightY));            
            return result;            
        }

        /// <summary>
        /// Returns at once when the add icon already has a position. Otherwise it waits for a
        /// global layout pass that places the icon, then unregisters the listener. Only the add
        /// icon is checked.
        /// </summary>
        public async Task AwaitReady()
        {
            var listener = new LayoutListener(this);
            if (listener.IsReady())
                return;
            Check.That<Assertion>().WithId("201019114057").IsNotNull(ImgAdd.ViewTreeObserver);
            ImgAdd.ViewTreeObserver.AddOnGlobalLayoutListener(listener);
            await listener.Task;
            ImgAdd.ViewTreeObserver.RemoveOnGlobalLayoutListener(listener);
        }
        
        /// <summary>
        /// Completes its task on the first layout pass in which the add icon has a non-zero
        /// position.
        /// </summary>
        class LayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            readonly EditDayActivity m_activity;
            TaskCompletionSource<int> m_tcs = new TaskCompletionSource<int>();
            public LayoutListener(EditDayActivity activity)
            {
                m_activity = activity;
            }
            public void OnGlobalLayout()
            {
                if (IsReady())
                    m_tcs.TrySetResult(0);
            }
            public bool IsReady()
            {
                var coords = new int[2];
                m_activity.ImgAdd.GetLocationOnScreen(coords);
                // Both coordinates must be non-zero, so an icon placed exactly at x 0 or y 0 would
                // still count as not ready.
                var result = coords[0] != 0 && coords[1] != 0;
                return result;
            }
            public Task Task => m_tcs.Task;            
        }
        #endregion
        
        /// <summary>
        /// Names of the intent extras; each value equals its constant's name and matches the
        /// literals used above.
        /// </summary>
        public class IntentKeys
        {
            public const string DayOfWeek = "DayOfWeek";
            public const string OptionsAsJson = "OptionsAsJson";
            public const string WeeklyPlanAsJson = "WeeklyPlanAsJson";
            public const string DailyPlanAsJson = "DailyPlanAsJson";
            public const string MaxSlices = "MaxSlices";
            public const string LocalTime = "LocalTime";    
            public const string OutJson = "OutJson";
            public const string OutDay = "OutDay";            
        }
    }
}
