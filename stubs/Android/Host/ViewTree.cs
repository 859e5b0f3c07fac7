// Stand-in host API (no Android counterpart): reading the views on screen without making any.
using System.Collections.Generic;
using Android.Views;

namespace Android.StandIn
{
    public static class ViewTree
    {
        /// <summary>The view and all views below it, each with its depth.</summary>
        public static IEnumerable<(int Depth, View View)> Walk(View root, int depth = 0)
        {
            if (root == null) yield break;
            yield return (depth, root);
            if (root is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (var item in Walk(group.GetChildAt(i), depth + 1)) yield return item;
        }

        /// <summary>The view with that id below root, or null (nothing is made).</summary>
        public static View Find(View root, int id) => root?.FindViewTraversal(id);

        /// <summary>The view with that id on screen: in the top dialog, else in the top activity.</summary>
        public static View FindOnScreen(int id)
        {
            var dialogs = ActivityHost.Dialogs;
            for (int i = dialogs.Count - 1; i >= 0; i--)
            {
                var v = Find(dialogs[i].ContentRoot, id);
                if (v != null) return v;
            }
            return Find(ActivityHost.Current?.ContentRoot, id);
        }
    }
}
