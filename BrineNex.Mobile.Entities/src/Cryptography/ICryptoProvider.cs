/*
 * Declares a provider that turns byte arrays into encrypted byte arrays and back again.
 */
namespace BrineNex.Mobile.Entities.Cryptography
{
    public interface ICryptoProvider
    {
        byte[] Encrypt(byte[] bytesToEncrypt);
        byte[] Decrypt(byte[] encryptedBytes);
    }
}
