/*
 * An animated two-position switch that chooses between editing energy and editing currency. Its
 * starting position comes from Arguments, set by NewIstance. Each accepted tap or Toggle slides
 * the circle, swaps the label colours when the animation ends, flips m_editingEuro and reports the
 * new state to the host activity with this fragment's Tag. When IsInhibited is set, nothing moves,
 * but the host is still told which state the tap asked for.
 */
using BrineNex.Mobile.Presentation.Heating;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using AndroidX.Fragment.App;
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
    public class SwitchFragment : Fragment
    {
        public static class IntentKey
        {
            public static string EditingInEuro = "EditingInEuro";
        }

        public bool IsEditingEuro
        {
            get { return m_editingEuro; }
            set
            {
                // Setting the current value does nothing. Setting a different value runs the full
                // toggle, including the host callback. If inhibited, the value stays unchanged.
                if (value != m_editingEuro)
                {
                    Toggle();
                }
            }
        }

        public bool IsInhibited { get; set; }

        private ImageView m_imgCircle;
        private ImageView m_imgOval;
        private bool m_editingEuro;

        /// <summary>
        /// These look the views up on every access, so they work only once the view has been
        /// created.
        /// </summary>
        TextView TxtEnergy => View.FindViewById<TextView>(Resource.Id.txtEnergy);
        TextView TxtCurrency => View.FindViewById<TextView>(Resource.Id.txtCurrency);

        bool _EditingInEuro => Arguments.GetBoolean(IntentKey.EditingInEuro);

        /// <summary>
        /// Hosts that do not implement IEventHandler get no notification.
        /// </summary>
        void _Click(bool editInEuro)
        {
            (Activity as IEventHandler)?.OnClick(editInEuro, this.Tag);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.LayoutSwitch, container, false);

            m_imgCircle = view.FindViewById<ImageView>(Resource.Id.imgCircle);
            m_imgOval = view.FindViewById<ImageView>(Resource.Id.imgOval);

            m_imgCircle.Click += _Handle_ImgCircle_Click;
            m_imgOval.Click += _Handle_Oval_Click;

            // The state comes from Arguments each time the view is created, not from the last
            // toggle.
            m_editingEuro = _EditingInEuro;

            return view;
        }

        public static SwitchFragment NewIstance(bool editingInEuro)
        {
            var ret = new SwitchFragment { Arguments = new Bundle() };
            ret.Arguments.PutBoolean(IntentKey.EditingInEuro, editingInEuro);
            return ret;
        }

        public void Toggle()
        {
            _Handle_Switch_Click();
        }

        public void SetCurrencyLabel(string label)
        {
            TxtCurrency.Text = label;
        }

        public void SetEnergyLabel(string label)
        {
            TxtEnergy.Text = label;
        }

        void _Handle_Oval_Click(object sender, System.EventArgs e)
        {
            // Tapping the oval only switches toward euro; once in euro mode, only the circle
            // switches back.
            if (m_editingEuro)
                return;

            _Handle_Switch_Click();
        }

        private void _Handle_ImgCircle_Click(object sender, System.EventArgs e)
        {
            _Handle_Switch_Click();
        }

        private void _Handle_Switch_Click()
        {
            if (IsInhibited == false)
            {
                // Clearing a running animation lets a quick second tap start from a fresh
                // translation.
                if (m_imgCircle.Animation != null)
                    m_imgCircle.ClearAnimation();

                // Converts the 42 dp slide to pixels; at density 2.0 it is 84 px.
                var scale = Resources.DisplayMetrics.Density;

                Animation anim;

                if (m_editingEuro)
                {
                    // In euro mode the circle sits at the translated position, so it slides back
                    // to 0.
                    anim = new TranslateAnimation(42 * scale, 0, 0, 0);

                    anim.AnimationEnd +=
                        delegate
                        {
                            TxtEnergy.SetTextColor(DroidResourcesHelper.GetColor(Resource.Color.colorAccent, Activity.Theme));
                            TxtCurrency.SetTextColor(DroidResourcesHelper.GetColor(Resource.Color.colorPrimary, Activity.Theme));
                        };
                }
                else
                {
                    anim = new TranslateAnimation(0, 42 * scale, 0, 0);

                    anim.AnimationEnd +=
                        delegate
                        {
                            TxtEnergy.SetTextColor(DroidResourcesHelper.GetColor(Resource.Color.colorPrimary, Activity.Theme));
                            TxtCurrency.SetTextColor(DroidResourcesHelper.GetColor(Resource.Color.colorAccent, Activity.Theme));
                        };
                }

                // The flag flips before the animation ends, so the host below gets the new state
                // while the colour swap comes later.
                m_editingEuro = !m_editingEuro;

                anim.Duration = 500;
                anim.RepeatCount = 0;
                // FillAfter keeps the circle at its end position, because the animation does not
                // move the view itself.
                anim.FillAfter = true;

                m_imgCircle.StartAnimation(anim);

                _Click(m_editingEuro);
            }
            else
                _Click(!m_editingEuro);
        }

        public interface IEventHandler
        {
            void OnClick(bool isCurrency, string switchTag);
        }
    }
}
