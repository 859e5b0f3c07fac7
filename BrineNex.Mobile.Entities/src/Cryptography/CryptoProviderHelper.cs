using System;
using System.Text;
using UtilsLite;

namespace BrineNex.Mobile.Entities.Cryptography
{
    /// <summary>
    /// Text through a crypto provider: the UTF-8 bytes of the text are encrypted and kept as Base64
    /// text, which DecryptText reads back.
    /// </summary>
    public static class CryptoProviderHelper
    {
        /// <summary>
        /// Null stays null, so a missing value is stored as missing.
        /// </summary>
        public static string EncryptText(this ICryptoProvider self, string text)
        {
            if (text == null)
            {
                return null;
            }
            return Convert.ToBase64String(self.Encrypt(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// None when the text is missing, is not Base64 or does not decrypt.
        /// </summary>
        public static Option<string> DecryptText(this ICryptoProvider self, string encryptedText)
        {
            if (encryptedText == null)
            {
                return Option<string>.None;
            }
            try
            {
                var bytes = self.Decrypt(Convert.FromBase64String(encryptedText));
                return Option<string>.Some(Encoding.UTF8.GetString(bytes, 0, bytes.Length));
            }
            catch (FormatException)
            {
                return Option<string>.None;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return Option<string>.None;
            }
        }
    }
}
