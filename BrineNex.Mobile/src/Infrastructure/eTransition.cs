/*
 * Screen transition directions, numbered from one: slide in from the right or from the left.
 */
namespace BrineNex.Mobile.Infrastructure
{
  public enum eTransition
  {
    SlideinFromRight = 1,
    SlideinFromLeft = 2
  }
}
