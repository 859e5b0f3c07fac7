// Stand-in for Android.Content.Res of Mono.Android (not served here): only what the app calls.
using System;
using System.Linq;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public static Resources System => Instance;

        /// <summary>Placeholder text: the string resource's name (and the format arguments, if any).</summary>
        public virtual string GetString(int id) => ResourceNames.NameOf(id, "String");
        public virtual string GetString(int id, params Java.Lang.Object[] formatArgs) =>
            formatArgs == null || formatArgs.Length == 0 ? GetString(id) : GetString(id) + "(" + string.Join(", ", formatArgs.Select(a => a?.ToString())) + ")";
        public virtual string GetText(int id) => GetString(id);
        /// <summary>
        /// Always an empty array, where Android returns the array resource's strings.
        /// </summary>
        public virtual string[] GetStringArray(int id) => new string[0];
        /// <summary>
        /// The quantity is ignored, so no plural form is chosen as Android would.
        /// </summary>
        public virtual string GetQuantityString(int id, int quantity) => GetString(id);
        public virtual string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs) => GetString(id, formatArgs);
        public virtual string GetResourceEntryName(int id) => ResourceNames.NameOf(id);
        public virtual string GetResourceName(int id) => ResourceNames.NameOf(id);

        public virtual int GetIdentifier(string name, string defType, string defPackage) =>
            ResourceNames.IdOf(name, string.IsNullOrEmpty(defType) ? "Id" : char.ToUpperInvariant(defType[0]) + defType.Substring(1));

        /// <summary>Missing art is a blank placeholder.</summary>
        public virtual Drawable GetDrawable(int id) => new ColorDrawable(Android.Graphics.Color.Transparent);
        public virtual Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        /// <summary>
        /// Colors, dimensions, integers and booleans are fixed values (transparent, 0, false)
        /// whatever the id, where Android returns the resource's value.
        /// </summary>
        public virtual Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.Transparent;
        public virtual Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public virtual float GetDimension(int id) => 0;
        public virtual int GetDimensionPixelSize(int id) => 0;
        public virtual int GetInteger(int id) => 0;
        public virtual bool GetBoolean(int id) => false;

        public virtual DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public virtual Configuration Configuration { get; } = new Configuration();

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Always false, so no theme attribute is ever resolved.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs) => false;
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public float FontScale { get; set; } = 1;
        public Android.Content.Res.Orientation Orientation { get; set; } = Android.Content.Res.Orientation.Portrait;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
        public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
        /// <summary>
        /// Only font scale and UI mode are reset; Android's SetToDefaults also resets the locale,
        /// orientation and the other fields.
        /// </summary>
        public void SetToDefaults() { FontScale = 1; UiMode = UiMode.TypeNormal | UiMode.NightNo; }
    }

    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }
    [Flags] public enum UiMode { TypeUndefined = 0, TypeNormal = 1, TypeMask = 15, NightUndefined = 0, NightNo = 16, NightYes = 32, NightMask = 48 }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The app's assets are not part of this build.</summary>
        public global::System.IO.Stream Open(string fileName) => throw new Java.IO.FileNotFoundException(fileName);
        /// <summary>
        /// Always empty, where Android lists the asset folder's entries.
        /// </summary>
        public string[] List(string path) => new string[0];
    }

    public class ColorStateList : Java.Lang.Object
    {
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList { DefaultColor = color };
        public int DefaultColor { get; private set; }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;
        public float ScaledDensity { get; set; } = 1;
        public int DensityDpi { get; set; } = 160;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Xdpi { get; set; } = 160;
        public float Ydpi { get; set; } = 160;
    }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public int Data { get; set; }
        /// <summary>
        /// The value comes back unscaled for any unit, so pt, in and mm give the same number;
        /// Android converts it with the display metrics.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => value;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public static class Log
    {
        /// <summary>
        /// Each Log method drops the message and returns 0; Android writes it to logcat.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
        public static int Info(string tag, string msg) => 0;
        public static int Warn(string tag, string msg) => 0;
        public static int Error(string tag, string msg) => 0;
        public static int Verbose(string tag, string msg) => 0;
        public static int Wtf(string tag, string msg) => 0;
    }

    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public Locale(string language, string country) { Language = language; Country = country; }
        public static Locale Default { get; set; } = new Locale(global::System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        public static void SetDefault(Locale locale) => Default = locale;
        public string Language { get; }
        public string Country { get; } = "";
        public override string ToString() => Country == "" ? Language : Language + "_" + Country;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public File(File parent, string child) { AbsolutePath = global::System.IO.Path.Combine(parent.AbsolutePath, child); }
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public string Name => global::System.IO.Path.GetFileName(AbsolutePath);
        public bool Exists() => global::System.IO.File.Exists(AbsolutePath) || global::System.IO.Directory.Exists(AbsolutePath);
        /// <summary>
        /// Always true, even when the folder already existed; Java's Mkdirs returns false unless it
        /// created a folder.
        /// </summary>
        public bool Mkdirs() { global::System.IO.Directory.CreateDirectory(AbsolutePath); return true; }
        public override string ToString() => AbsolutePath;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
