/*
 * Shows a row of five page bullets for the dashboard. Callers can hide or show single bullets and
 * light up one of the visible ones. The bullets are collected in fixed left-to-right order when
 * the view is created, and each IPageIndicator method returns the fragment so calls can be
 * chained. Lighting counts only visible bullets, so the caller's index is a position among the
 * shown bullets, not a slot in the layout. The middle bullet has a home image and, when clicked,
 * asks the hosting activity to go to the home page.
 */
namespace BrineNex.Mobile.Infrastructure
{
    using System.Collections.Generic;
    using System.Linq;

    using Android.Widget;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class PageIndicatorFragment : FragmentBase, IPageIndicator
    {
        /// <summary>
        /// Index of the home bullet in m_bullets; it matches the third Add in OnCreateView, so
        /// reordering those Adds means changing this value too.
        /// </summary>
        private const int k_homeBullet = 2;
        private readonly List<ImageView> m_bullets = new List<ImageView>();
        #region Base Class Member Overrides

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container,
                                                        Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Dashboard_PageIndicators, container, false);

            // Cleared so a re-created view does not append a second set of five bullets, which
            // would shift the home index and the bounds checks.
            m_bullets.Clear();
            m_bullets.Add(view.FindViewById<ImageView>(Resource.Id.leftmostBullet));
            m_bullets.Add(view.FindViewById<ImageView>(Resource.Id.leftBullet));
            m_bullets.Add(view.FindViewById<ImageView>(Resource.Id.homeBullet));
            m_bullets.Add(view.FindViewById<ImageView>(Resource.Id.rightBullet));
            m_bullets.Add(view.FindViewById<ImageView>(Resource.Id.rightmostBullet));

            m_bullets[k_homeBullet].Click += _Handle_HomeBullet_Click;
            _TurnOffAllBullets();
            return view;
        }

        private void _Handle_HomeBullet_Click(object sender, System.EventArgs e)
        {
            // The command is sent only if the hosting activity implements IBarCommandHandler;
            // otherwise the click does nothing.
            var target = Activity as IBarCommandHandler;
            if (target != null)
                target.OnCommand(eBarCommand.GoToHomePage);
        }

        private void _TurnOffAllBullets()
        {
            for (int ix = 0; ix < m_bullets.Count; ix++)
            {
                var bullet = m_bullets[ix];
                // Every bullet goes back to its unlit white image, and the home slot keeps its own
                // home icon.
                bullet.SetImageResource(ix == k_homeBullet ? Resource.Drawable.TinyHomeWhite : Resource.Drawable.TinyWhite);
            }
        }

        #endregion Base Class Member Overrides

        #region IPageIndicator Members

        public IPageIndicator HideAllBullets()
        {
            // Changes visibility only; the lit or unlit image of each bullet stays as it was.
            m_bullets.Each(x => x.Visibility = Android.Views.ViewStates.Invisible);
            return this;
        }

        public IPageIndicator ShowBullets(params int[] indexes)
        {
            Check.That<PreCondition>().WithId("160504142939").IsNotNull(indexes);
            var upperBound = m_bullets.Count - 1;
            foreach (var index in indexes)
            {
                // Indexes outside 0 to 4 are skipped silently instead of throwing; the same holds
                // in HideBullets.
                if (index > upperBound)
                    continue;
                if (index < 0)
                    continue;
                m_bullets[index].Visibility = Android.Views.ViewStates.Visible;
            }
            return this;
        }

        public IPageIndicator HideBullets(params int[] indexes)
        {
            Check.That<PreCondition>().WithId("160504143139").IsNotNull(indexes);
            var upperBound = m_bullets.Count - 1;
            foreach (var index in indexes)
            {
                if (index > upperBound)
                    continue;
                if (index < 0)
                    continue;
                m_bullets[index].Visibility = Android.Views.ViewStates.Invisible;
            }
            return this;
        }

        public IPageIndicator TurnOnBullet(int index)
        {
            _TurnOffAllBullets();
            var visibleBullets = m_bullets.Where(b => b.Visibility == Android.Views.ViewStates.Visible);
            // The index counts only visible bullets. If bullets 0 and 1 are hidden,
            // TurnOnBullet(0) lights layout slot 2 (home), and TurnOnBullet(3) returns with every
            // bullet white because only three are visible.
            if (index < 0 || index > visibleBullets.Count() - 1)
                return this;

            var matchingBullets = visibleBullets.Skip(index - 0).Take(1);
            if (matchingBullets.IsEmpty())
                return this;

            var bullet = matchingBullets.First();
            // Maps back to the layout slot so the home bullet gets the green home image rather
            // than the plain green one.
            var nativeIndex = m_bullets.IndexOf(bullet);
            bullet.SetImageResource(nativeIndex == k_homeBullet ? Resource.Drawable.TinyHomeGreen : Resource.Drawable.TinyGreen);
            return this;
        }

        #endregion IPageIndicator Members
    }
}
