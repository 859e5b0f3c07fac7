using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.Content;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Handles download URLs opened to handle downloads
    /// </summary>
    /// <remarks>
    /// Android does not support a file extension recognition unless HTTP schemes
    /// are passed
    /// </remarks>
    [IntentFilter(new[] {Intent.ActionView},
        Categories = new[] {Intent.CategoryDefault},
        DataScheme = Scheme)]
    [Activity(Exported = true)]
    [SuppressMessage("ReSharper", "EmptyConstructor")]
    public class MyDownloadHandlerActivity : FragmentActivityBase
    {
        #region Construction

        public MyDownloadHandlerActivity()
        {}

        #endregion

        #region Properties

        // Custom scheme matched by the intent filter, so links rewritten to it open this activity
        // instead of the browser.
        public const String Scheme = "my.download.https";

        #endregion

        #region Class interface

        // Keys are lower-cased, so lookups must lower-case the URI too; a later call for the same
        // URI replaces its title. A null URI throws.
        public static void SetDownloadTitle(String uri, String title)
        {
            ms_map[uri.ToLowerInvariant()] = title;
        }

        #endregion

        #region Internal Data

        // Concurrent because titles may be registered from threads other than the UI thread.
        static readonly ConcurrentDictionary<String, String> ms_map =
            new ConcurrentDictionary<String, String>();

        #endregion
    }
}
