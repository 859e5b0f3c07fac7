/*
 * Builds a top bar whose background comes from the injected style sheet and whose flame, error and
 * menu images the host can show or hide. Clicks on the error and menu images are forwarded as bar
 * commands to the hosting activity when it implements IBarCommandHandler. The visibility methods
 * act on image references captured in OnCreateView, so they take effect only once the view has
 * been created.
 */
using System;
using Android.OS;
using Android.Views;
using BrineNex.Mobile.Presentation.Styles;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using Android.Widget;
using Android.Content;

namespace BrineNex.Mobile.Infrastructure
{
    public class MainTopBarFragment : FragmentBase
    {
        [Inject]
        public IStyleSheet StyleSheet { get; set; } 

        private ImageView 
            m_flameImage,
            m_errorImage,
            m_menuImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {                                   
            var topBar = (LinearLayout)inflater.Inflate(Resource.Layout.MainTopBarFragmentDroid, container, attachToRoot: false);

            RelativeLayout barContent = topBar.FindViewById<RelativeLayout>(Resource.Id.MainTopBarFragment__BarContent);           
            // StyleSheet must already be injected at this point, because its TopBarColor hex
            // string sets the bar background.
            barContent.SetBackgroundColor(ColorHelper.FromHexString(StyleSheet.TopBarColor));

            m_flameImage = topBar.FindViewById<ImageView>(Resource.Id.MainTopBarFragment__FlameImage);
            m_errorImage = topBar.FindViewById<ImageView>(Resource.Id.MainTopBarFragment__MessageImage);
            m_menuImage = topBar.FindViewById<ImageView>(Resource.Id.MainTopBarFragment__MenuImage);

            m_errorImage.Click += _Handle_ErrorImage_Click;
            m_menuImage.Click += _Handle_MenuImage_Click;

            // The error and flame images start hidden each time the view is created, whatever the
            // layout declares, while the menu image keeps its layout visibility.
            ShowOrHideErrorImage(false);
            ShowOrHideFlameImage(false);

            return topBar;
        }

        private void _Handle_MenuImage_Click(object sender, EventArgs e)
        {
            // If the activity does not implement IBarCommandHandler, the click does nothing.
            var handler = Activity as IBarCommandHandler;
            if (handler != null)
            {
                handler.OnCommand(eBarCommand.ShowMenu);
            }
        }

        private void _Handle_ErrorImage_Click(object sender, EventArgs e)
        {
            var handler = Activity as IBarCommandHandler;
            if(handler != null)
            {
                handler.OnCommand(eBarCommand.ShowError);
            }
        }

        public void ShowOrHideErrorImage(bool show)
        {            
            // A call made before OnCreateView is ignored rather than stored, so the view is still
            // created with these images hidden.
            if(m_errorImage == null) return;         
            m_errorImage.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            m_errorImage.RequestLayout();
        }

        public void ShowOrHideFlameImage(bool show)
        {
            if (m_flameImage == null) return;
            m_flameImage.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            m_flameImage.RequestLayout();
        }

        public void ShowOrHideMenu(bool show)
        {
            if (m_menuImage == null) return;
            m_menuImage.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            m_menuImage.RequestLayout();
        }

        public ImageView MenuImage
        {
            get
            {
                return m_menuImage;
            }
        }     
    }
}
