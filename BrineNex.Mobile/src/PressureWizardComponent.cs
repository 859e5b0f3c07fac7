/*
 * Supplies the per-page data and views for the pressure wizard. PressureWizardItem holds one
 * page's fixed texts, icon and button mode. PressureWizardPagerAdapter turns the item at each
 * pager position into a PressureWizardFragment and passes only the title, subtitle and icon
 * through the fragment's Arguments bundle. Button texts and WithOneButton stay with the item and
 * are applied by the hosting activity, not by the fragment.
 */
using System;
using AndroidX.Fragment.App;
using System.Collections.Generic;
using UtilsLite.Patterns;
using Android.Views;
using Android.Runtime;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Droid;
using Android.OS;
using Android.Widget;
using UtilsLite.Extensions;
using Android.Text;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Page description whose fields are set once in the constructor and cannot change afterwards.
    /// </summary>
    public class PressureWizardItem
    {
        public readonly string Title;
        public readonly string Subtitle;
        public readonly int IconDesignerId;
        /// <summary>
        /// When true, the host shows one button labelled ButtonNext instead of the Back/Next pair.
        /// </summary>
        public readonly bool WithOneButton;
        public readonly string ButtonNext;
        public readonly string ButtonBack;

        public PressureWizardItem(string title, string subtitle, int iconDesignerId, string buttonNext, string buttonBack, bool withOneButton = false)
        {
            Title = title;
            Subtitle = subtitle;
            IconDesignerId = iconDesignerId;
            ButtonNext = buttonNext;
            ButtonBack = buttonBack;
            WithOneButton = withOneButton;
        }
    }

    public class PressureWizardPagerAdapter : global::AndroidX.Fragment.App.FragmentStatePagerAdapter
    {
        /// <summary>
        /// Holds the caller's list by reference, so its Count is the page count the pager sees.
        /// </summary>
        readonly IList<PressureWizardItem> m_items;

        /// <summary>
        /// Constructor used by the Xamarin binding layer for an existing Java instance. It leaves
        /// m_items unassigned.
        /// </summary>
        public PressureWizardPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public PressureWizardPagerAdapter(FragmentManager supportFragmentManager, IList<PressureWizardItem> items)
            : base(supportFragmentManager)
        {
            m_items = items;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            return base.InstantiateItem(container, position);
        }

        /// <summary>
        /// FragmentStatePagerAdapter calls this when it needs a fragment for a position. The
        /// fragment receives the item's display values, not the item itself.
        /// </summary>
        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            var wizItem = m_items[position];
            return PressureWizardFragment.NewIstance(wizItem.Title, wizItem.Subtitle, wizItem.IconDesignerId);
        }

        public override int Count
        {
            get
            {
                return m_items.Count;
            }
        }
    }

    public class PressureWizardFragment : FragmentBase
    {
        TextView _TxtTitle => View.FindViewById<TextView>(Resource.Id.txtTitle);
        ImageView _Icon => View.FindViewById<ImageView>(Resource.Id.icon);
        TextView _TxtSubtitle => View.FindViewById<TextView>(Resource.Id.txtSubtitle);

        static class IntentKeys
        {
            public const string Title = "Title";
            public const string Subtitle = "Subtitle";
            public const string Icon = "Icon";
        }

        /// <summary>
        /// The values go into Arguments rather than fields so that Android can restore them when it
        /// re-creates the fragment.
        /// </summary>
        public static PressureWizardFragment NewIstance(string title, string subtitle, int iconDesignerId)
        {
            var instance = new PressureWizardFragment
            {
                Arguments = new Bundle()
            };

            instance.Arguments.PutString(IntentKeys.Title, title);
            instance.Arguments.PutInt(IntentKeys.Icon, iconDesignerId);
            instance.Arguments.PutString(IntentKeys.Subtitle, subtitle);

            return instance;

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the pager adds the returned view to the container
            // itself.
            return inflater.Inflate(Resource.Layout.wiz_pressureBBMS_view, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The view properties read through View, which is set only after OnCreateView has
            // returned, so they are filled here.
            _TxtTitle.Text = Arguments.GetString(IntentKeys.Title);
            _TxtSubtitle.Text = Arguments.GetString(IntentKeys.Subtitle);
            // The icon id is resolved against the host activity's theme.
            var icon = DroidResourcesHelper.GetDrawable(Arguments.GetInt(IntentKeys.Icon), Activity.Theme);
            _Icon.SetImageDrawable(icon);
        }
    }
}
