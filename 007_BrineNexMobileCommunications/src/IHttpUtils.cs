namespace BrineNex.Mobile.Communications
{
    /// <summary>
    /// Encodes a value for safe use inside a URL.
    /// </summary>
    public interface IHttpUtils
    {
        string UrlEncode(string value);
    }
}
