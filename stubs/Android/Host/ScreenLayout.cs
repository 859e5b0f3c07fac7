// Stand-in host API (no Android counterpart): the one plain layout pass the stand-in makes, once a
// screen has come up. Its views are placed as the host prints them: the window below the status
// bar, each view a row below the view before it, indented by its depth, as wide as the window less
// its indent and as high as its rows (its own and those of the views in it). Views made later take
// their place too. A view not on a laid-out screen has no size or place.
using System.Linq;
using Android.Views;

namespace Android.StandIn
{
    public static class ScreenLayout
    {
        const int Row = 48, Indent = 16, StatusBar = 24;

        /// <summary>Lays out the screen under root, then the views' global layout listeners hear of it.</summary>
        public static void LayOut(View root)
        {
            root.LaidOut = true;
            foreach (var (_, view) in ViewTree.Walk(root).ToList()) view.ViewTreeObserver.DispatchOnGlobalLayout();
        }

        static View _Screen(View view) => view.RootView is { LaidOut: true } root ? root : null;

        static int _Depth(View view) { int depth = 0; for (var v = view.ParentGroup; v != null; v = v.ParentGroup) depth++; return depth; }

        internal static int Width(View view) => _Screen(view) == null ? 0 : new Android.Util.DisplayMetrics().WidthPixels - _Depth(view) * Indent;

        internal static int Height(View view) => _Screen(view) == null ? 0 : ViewTree.Walk(view).Count() * Row;

        internal static void Locate(View view, int[] location)
        {
            var screen = _Screen(view);
            location[0] = screen == null ? 0 : _Depth(view) * Indent;
            location[1] = screen == null ? 0 : StatusBar + ViewTree.Walk(screen).TakeWhile(x => x.View != view).Count() * Row;
        }
    }
}
