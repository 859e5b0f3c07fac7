/*
 * Supplies an Encoding for the GB2312 Simplified Chinese character set.
 */
using System.Text;


namespace BrineNex.Mobile.WiFiConfiguration{
	public interface ITextEncodingProvider {

		Encoding GetGb2312();

	}

}
