/*
 * Dialog that applies a stored scenario either to a whole weekly plan or to one daily plan. It can
 * be built only through the two Create overloads, which choose the mode and register the dialog as
 * its own cancel listener. OnCreate shows four built-in scenario buttons plus one row per
 * user-defined scenario from the database, and every button shares one click handler that looks
 * the scenario up by the button's Tag. Applying a scenario copies plan data into the caller's
 * objects, sets OkPressed and dismisses. Each user-defined row also has a delete icon that removes
 * the scenario from the database and then from the list.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.TimeProgramming
{
    public class ScenariosDialog : AlertDialog, IDialogInterfaceOnCancelListener
    {
        /// <summary>
        /// Vertical position in pixels passed by the caller; OnCreate derives the height of the
        /// scenario container from it.
        /// </summary>
        private readonly Int32 m_top;

        private readonly Int32 m_btnHeigth;

        /// <summary>
        /// True only for the weekly constructor; OnCreate uses it to pick the heading, while the
        /// click handler decides by whether m_dailyPlan is null.
        /// </summary>
        private readonly Boolean m_weekContext;

        private readonly WeeklyPlan m_weeklyPlan;

        private readonly DailyPlan m_dailyPlan;

        /// <summary>
        /// Has a value only in daily mode, where it selects which day of the scenario's weekly plan
        /// is copied.
        /// </summary>
        private readonly DayOfWeek? m_dayOfWeek;
        
        private readonly Activity m_activity;

        /// <summary>
        /// Database access is resolved through .Value each time it is used: when building the list,
        /// looking up a scenario and deleting one.
        /// </summary>
        private readonly Injectable<Entities.Repos.IDatabase> m_database = new Injectable<Entities.Repos.IDatabase>();

        /// <summary>
        /// Weekly mode: a chosen scenario replaces the plan for every day of m_weeklyPlan.
        /// </summary>
        private ScenariosDialog(Activity activity, Context context, Int32 top, Int32 btnHeigth, WeeklyPlan weeklyPlan)
            : base(context)
        {
            Check.That<PreCondition>().WithId("710201000411").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000412").IsNotNull(weeklyPlan);
            m_weekContext = true;
            m_top = top;
            m_btnHeigth = btnHeigth;
            m_weeklyPlan = weeklyPlan;
            m_activity = activity;
        }

        /// <summary>
        /// Daily mode: a chosen scenario's plan for dayOfWeek is copied into dailyPlan.
        /// </summary>
        private ScenariosDialog(Activity activity, Context context, Int32 top, Int32 btnHeigth, DailyPlan dailyPlan, DayOfWeek dayOfWeek) : base(context)
        {
            Check.That<PreCondition>().WithId("710201000413").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000414").IsNotNull(dailyPlan);
            m_weekContext = false;
            m_top = top;
            m_btnHeigth = btnHeigth;
            m_dailyPlan = dailyPlan;
            m_dayOfWeek = dayOfWeek;
            m_activity = activity;
        }

        protected override void OnCreate(Bundle bundle)
        {   
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ScenariosLayout);

            var txtScenarioWeek = FindViewById<TextView>(Resource.Id.txtScenarioWeek);
            var txtScenarioDay = FindViewById<TextView>(Resource.Id.txtScenarioDay);

            var btnFamilyDays = FindViewById<Button>(Resource.Id.btnFamilyDays);            
            var btnNoLunch = FindViewById<Button>(Resource.Id.btnNoLunch);
            var btnMidday = FindViewById<Button>(Resource.Id.btnMidday);
            var btnAlwaysOn = FindViewById<Button>(Resource.Id.btnAlwaysOn);

            // Tags hold the scenario names the click handler passes to Scenarios.Get; user-defined
            // buttons use their own name as Tag, so both kinds share one handler.
            btnFamilyDays.Tag = "__Family__";
            btnNoLunch.Tag = "__NoLunch__";
            btnMidday.Tag = "__Midday__";
            btnAlwaysOn.Tag = "__AlwaysOn__";

            if (m_weekContext)
            {
                txtScenarioWeek.Visibility = ViewStates.Visible;
                txtScenarioDay.Visibility = ViewStates.Gone;
            }
            else
            {
                txtScenarioDay.Visibility = ViewStates.Visible;
                txtScenarioWeek.Visibility = ViewStates.Gone;
            }
            
            FontManager.Current.SetTypeface(txtScenarioWeek);
            FontManager.Current.SetTypeface(txtScenarioDay);
            FontManager.Current.SetTypeface(btnFamilyDays);
            FontManager.Current.SetTypeface(btnNoLunch);
            FontManager.Current.SetTypeface(btnMidday);
            FontManager.Current.SetTypeface(btnAlwaysOn);
            
            btnFamilyDays.Click += _Handle_Button_Click;
            btnNoLunch.Click += _Handle_Button_Click;
            btnMidday.Click += _Handle_Button_Click;
            btnAlwaysOn.Click += _Handle_Button_Click;  
                      
            // Copying the current attributes first keeps the other window settings while making
            // the dialog full width and pinned to the top.
            var lp = new WindowManagerLayoutParams();
            lp.CopyFrom(Window.Attributes);            
            lp.Width = ViewGroup.LayoutParams.FillParent;            
            lp.Gravity = GravityFlags.Top;
            Window.Attributes = lp;           

            LinearLayout containerView = FindViewById<LinearLayout>(Resource.Id.vertical_views);
            FrameLayout.LayoutParams anim_layout_params = new FrameLayout.LayoutParams(containerView.LayoutParameters);
            DisplayMetrics metrics = new DisplayMetrics();
            m_activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            // ScaledDensity is truncated to an int before scaling, so with m_top = 400 and density
            // 2.75 the height is 400 - 25*2 = 350 pixels.
            anim_layout_params.Height = m_top - (25 * (int)metrics.ScaledDensity);
            containerView.LayoutParameters = anim_layout_params;

            LinearLayout scenariosContainerView = FindViewById<LinearLayout>(Resource.Id.scenarios);

            // Init my scenarios
            foreach (Scenario uds in m_database.Value.Scenarios.UserDefined())
            {
                // One deletable row is appended to the scenarios container for each user-defined
                // scenario the database returns.
                _CreateUserDefinedScenarioButton(uds.Name, scenariosContainerView);
            }
        }

        private void _Handle_Button_Click(object sender, EventArgs e)
        {
            Button btn = (Button) sender;            

            String scenarioName = btn.Tag.ToString();

            // The name comes from the clicked button's Tag, either a built-in name set in OnCreate
            // or a user-defined scenario name.
            Scenario scenario = m_database.Value.Scenarios.Get(scenarioName);

            // Weekly mode assigns each day's plan from the scenario's weekly plan in turn,
            // covering each DayOfWeek value that EnumHelper yields.
            if (m_dailyPlan == null)
            {
                foreach (DayOfWeek dow in EnumHelper<DayOfWeek>.Values)
                {
                    m_weeklyPlan[dow] = scenario.WeeklyPlan[dow];
                }                
            }
            else
            {
                Check.That<Assertion>().WithId("710201000415").IsNotNull(m_dayOfWeek);
                // CopyFrom writes into the existing daily plan object, so the caller, which holds
                // the same reference, sees the change.
                m_dailyPlan.CopyFrom(scenario.WeeklyPlan[m_dayOfWeek.Value]);
            }

            // OkPressed is set before Dismiss so code reacting to the dismissal can tell that a
            // scenario was applied, unlike a cancel.
            OkPressed = true;
            Dismiss();
        }
        
        /// <summary>
        /// Builds a weekly-mode dialog; the dialog is its own cancel listener, so touching outside
        /// it ends in OnCancel.
        /// </summary>
        internal static ScenariosDialog Create(Activity activity, Context context, Int32 top, Int32 btnHeigth, WeeklyPlan weekPlan)
        {
            Check.That<PreCondition>().WithId("710201000416").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000417").IsNotNull(weekPlan);

            var retVal = new ScenariosDialog(activity, context, top, btnHeigth, weekPlan);
            retVal.SetCancelable(false);
            retVal.SetCanceledOnTouchOutside(true);
            retVal.SetOnCancelListener(retVal);
            return retVal;
        }

        /// <summary>
        /// Daily-mode counterpart of the weekly Create, with the same cancel setup.
        /// </summary>
        internal static ScenariosDialog Create(Activity activity, Context context, Int32 top, Int32 btnHeigth, DailyPlan dailyPlan, DayOfWeek dayOfWeek)
        {
            Check.That<PreCondition>().WithId("710201000418").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000419").IsNotNull(dailyPlan);

            var retVal = new ScenariosDialog(activity, context, top, btnHeigth, dailyPlan, dayOfWeek);
            retVal.SetCancelable(false);
            retVal.SetCanceledOnTouchOutside(true);
            retVal.SetOnCancelListener(retVal);
            return retVal;
        }

        /// <summary>
        /// Builds one row: a full-width RelativeLayout holding the scenario button and a delete
        /// icon aligned right and centered vertically. Sizes use the truncated density, so at
        /// density 3 the button is 144 px high, the icon 90 px square, and margins and padding 15
        /// px.
        /// </summary>
        private void _CreateUserDefinedScenarioButton(String scenarioName, ViewGroup containerView)
        {
            DisplayMetrics metrics = new DisplayMetrics();
            m_activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            Int32 buttonSize = 30 * (int)metrics.ScaledDensity;
            Int32 buttonTop = 8 * (int)metrics.ScaledDensity;
            Int32 margin = 5 * (int)metrics.ScaledDensity;

            var myRelativeLayout = new RelativeLayout(Context);

            LinearLayout.LayoutParams param3 = new LinearLayout.LayoutParams(
               ViewGroup.LayoutParams.FillParent,
               ViewGroup.LayoutParams.WrapContent);
            myRelativeLayout.LayoutParameters = param3;
            myRelativeLayout.SetGravity(GravityFlags.Center);
            
            Button scenarioButton = new Button(Context);
            RelativeLayout.LayoutParams param1 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, 48 * (int)metrics.ScaledDensity);
            param1.SetMargins(margin, margin, margin, margin);
            scenarioButton.LayoutParameters = param1;
            scenarioButton.Gravity = GravityFlags.Center;
            scenarioButton.SetTextSize(ComplexUnitType.Dip, 12);
            scenarioButton.SetBackgroundDrawable(Context.Resources.GetDrawable(Resource.Drawable.background_button_confirm));
            scenarioButton.SetPadding(margin, margin, margin, margin);
            scenarioButton.SetTypeface(null, TypefaceStyle.Bold);
            scenarioButton.Text = scenarioName;
            scenarioButton.SetTextColor(Color.ParseColor("#ffffff"));
            scenarioButton.Click += _Handle_Button_Click;
            // The Tag lets the shared click handler fetch this scenario by name.
            scenarioButton.Tag = scenarioName;

            myRelativeLayout.AddView(scenarioButton, 0);

            ImageView deleteScenario = new ImageView(Context);
            RelativeLayout.LayoutParams param2 = new RelativeLayout.LayoutParams(buttonSize, buttonSize);
            param2.SetMargins(0, buttonTop, margin, 0);
            param2.AddRule(LayoutRules.AlignParentRight);
            param2.AddRule(LayoutRules.CenterVertical);
            deleteScenario.LayoutParameters = param2;
            deleteScenario.SetImageResource(Resource.Drawable.button_close);
            // The closure captures this row and its name; the row is removed from the list only
            // when the database reports that the scenario was actually removed.
            deleteScenario.Click += delegate
            {
                bool removed = m_database.Value.Scenarios.Remove(scenarioName);
                if (removed)
                {
                    LinearLayout scenariosContainerView = FindViewById<LinearLayout>(Resource.Id.scenarios);
                    scenariosContainerView.RemoveView(myRelativeLayout);
                }
            };

            myRelativeLayout.AddView(deleteScenario, 1);

            containerView.AddView(myRelativeLayout);
        }

        /// <summary>
        /// Touching outside cancels the dialog, which lands here and disposes it; OkPressed stays
        /// false on this path.
        /// </summary>
        void IDialogInterfaceOnCancelListener.OnCancel(IDialogInterface dialog)
        {
            Dispose(true);
        }

        /// <summary>
        /// False until a scenario has been applied by the click handler.
        /// </summary>
        public bool OkPressed { get; private set; }
    }
}
