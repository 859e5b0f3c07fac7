/*
 * Offers one synchronous, parameterless Run call with no result, so failures can only surface as
 * exceptions.
 */
namespace BrineNex.Mobile.Core
{
	public interface IDemoBootstrapper
	{
		void Run();
	}
}
