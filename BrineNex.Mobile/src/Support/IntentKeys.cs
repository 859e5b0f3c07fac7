/*
 * Shared key strings for passing values between screens in intents.
 */
namespace BrineNex.Mobile.Support
{
  public static class IntentKeys
  {
    public const string Question = "Question";
  }
}
