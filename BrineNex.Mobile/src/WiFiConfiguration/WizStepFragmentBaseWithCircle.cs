/*
 * A base for wizard steps that show three pulsing circles. Subclasses inflate m_rootView and may
 * hide the circles with _InitCircles. On each OnStart the circles appear from inner to outer, and
 * each runs an endlessly repeating fade.
 */
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class WizStepFragmentBaseWithCircle : WizStepFragmentBase
    {

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

        /// <summary>
        /// Subclasses must assign this before OnStart, because every circle property looks up its
        /// view in it.
        /// </summary>
        protected View m_rootView;
        private ImageView imgCircleExt => m_rootView.FindViewById<ImageView>(Resource.Id.imgCircleExt);
        private ImageView imgCircleMed => m_rootView.FindViewById<ImageView>(Resource.Id.imgCircleMed);
        private ImageView imgCircleInt => m_rootView.FindViewById<ImageView>(Resource.Id.imgCircleInt);
        
        protected void _InitCircles()
        {
            imgCircleInt.Visible(false);
            imgCircleMed.Visible(false);
            imgCircleExt.Visible(false);
        }

        public override void OnStart()
        {
            base.OnStart();

            StartWaves();
        }

        /// <summary>
        /// Circles appear at about 100, 400 and 700 ms. Being async void, the delays don't hold up
        /// OnStart.
        /// </summary>
        async void StartWaves()
        {
            await Task.Delay(100);
            imgCircleInt.Visible(true);
            WaveAnimation(imgCircleInt);
            await Task.Delay(300);
            imgCircleMed.Visible(true);
            WaveAnimation(imgCircleMed);
            await Task.Delay(300);
            imgCircleExt.Visible(true);
            WaveAnimation(imgCircleExt);
        }

        void WaveAnimation(View view)
        {
            // The fade goes from transparent to full opacity, or to 0.2 in dark mode, over 300 ms
            // and back, and it first starts after a 600 ms offset.
            AlphaAnimation anim = new AlphaAnimation(0.0f, AppEnvironment._.IsDarkMode ? 0.2f : 1.0f);
            anim.Interpolator = new AccelerateInterpolator();
            anim.Duration = 300;
            anim.RepeatCount = int.MaxValue;
            anim.RepeatMode = RepeatMode.Reverse;
            anim.StartOffset = 600;

            view.StartAnimation(anim);
        }
    }
}
