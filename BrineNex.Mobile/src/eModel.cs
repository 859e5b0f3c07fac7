/*
 * Internal identifiers for three kinds of view model, numbered from one.
 */
namespace BrineNex.Mobile
{
  internal enum eModel
  {
    DhwSettingsViewModel = 1,
    DhwSettingsLiteViewModel = 2,
    TimeProgChangeTempViewModel = 3
  }
}
