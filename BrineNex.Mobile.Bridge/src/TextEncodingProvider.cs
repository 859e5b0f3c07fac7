using System.Text;
using BrineNex.Mobile.Core;

namespace BrineNex.Mobile.Bridge
{
    /// <summary>
    /// The GB2312 (simplified Chinese) encoding, from the runtime's code pages.
    /// </summary>
    public class TextEncodingProvider : ITextEncodingProvider, Mobile.WiFiConfiguration.ITextEncodingProvider
    {
        public Encoding GetGb2312()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding("GB2312");
        }
    }
}
