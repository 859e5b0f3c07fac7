/*
 * Bar commands, with explicit numbers starting at one.
 */
namespace BrineNex.Mobile.Infrastructure
{
  public enum eBarCommand
  {
    Save = 1,
    Cancel = 2,
    ShowError = 3,
    ShowMenu = 4,
    ReloadPageData = 5,
    GoToHomePage = 6
  }
}
