/*
 * Obtains the Encoding returned by GetGb2312 through an interface, so the core asks for it rather
 * than creating it.
 */
using System.Text;

namespace BrineNex.Mobile.Core
{
	public interface ITextEncodingProvider
	{
		Encoding GetGb2312();
	}
}
