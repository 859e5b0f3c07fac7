using Android.Graphics;

namespace BrineNex.Mobile.Infrastructure
{
  /// <summary>
  /// Maps a font weight to a loaded typeface.
  /// </summary>
  public interface IFontManager
  {
    Typeface GetTypeface(eFontTypes font);

    /// <summary>
    /// Gives the view the app's font, bold where its text was bold.
    /// </summary>
    void SetTypeface(Android.Widget.TextView view);

    /// <summary>
    /// SetTypeface on every text view at or below the view.
    /// </summary>
    void SetTypefaceRecursive(Android.Views.View view);
  }

  public enum eFontTypes
  {
    Regular,
    Bold
  }

  /// <summary>
  /// Values start at 1, so 0 never names a font.
  /// </summary>
  public enum eFont
  {
    AvenirNextLTProBold = 1,
    AvenirNextLTProDemi,
    AvenirNextLTProRegular,
    OneBold,
    OneRegular,
    ProximaNovaBold,
    ProximaNovaRegular,
    ProximaNovaXbold,
  }
}
