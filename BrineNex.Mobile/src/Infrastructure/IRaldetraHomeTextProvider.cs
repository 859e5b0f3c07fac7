/*
 * Provides formatted text for the remaining remote control time on the home screen.
 */
namespace BrineNex.Mobile.Infrastructure
{
  public interface IRaldetraHomeTextProvider
  {
    string RemoteControlRemainingTimeFormatted { get; }
  }
}
