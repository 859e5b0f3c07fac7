// Stand-in for Android's own resource ids (Android.Resource of Mono.Android, not served here).
namespace Android
{
    public sealed partial class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int Message = 16908299;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Text1 = 16908308;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Animation
        {
            public const int FadeIn = 17432576;
            public const int FadeOut = 17432577;
        }

        public static class Attribute
        {
            public const int SelectableItemBackground = 16843534;
        }

        public static class Style
        {
            public const int ThemeDeviceDefaultDialog = 16974126;
        }
    }
}
