/*
 * Encrypts and decrypts byte arrays with AES keyed from a password that ISecureStore supplies, and
 * adds a decorator that keeps the results of any ICryptoProvider. AesCryptoProvider derives the
 * key and IV again on every call from that password and a fixed salt. Equal input under one
 * password therefore gives equal output, which is what lets AesCryptoProviderCache return earlier
 * results. Wrapped in the cache, a repeated value skips both the secure-store lookup and the
 * cipher work.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BrineNex.Mobile.Entities.Cryptography;

using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Bridge.Cryptography
{
    public class AesCryptoProviderCache : ICryptoProvider
    {
        public AesCryptoProviderCache( ICryptoProvider decoratedObj)
        {
            m_decoratedObj = decoratedObj;
        }

        public byte[] Encrypt(byte[] bytesToEncrypt)
        {
            // Arrays are keyed by their Base64 text, so two distinct arrays with equal contents
            // share one entry; nothing in this class ever removes entries.
            string s = Convert.ToBase64String( bytesToEncrypt);
            if (m_encryptMap.TryGetValue(s, out byte[] encrypted))
                return encrypted;

            encrypted = m_decoratedObj.Encrypt( bytesToEncrypt);
            m_encryptMap[ s] = encrypted;
            return encrypted;
        }

        public byte[] Decrypt(byte[] encryptedBytes)
        {
            string s = Convert.ToBase64String( encryptedBytes);
            if (m_decryptMap.TryGetValue(s, out byte[] decrypted))
                return decrypted;

            decrypted = m_decoratedObj.Decrypt( encryptedBytes);
            m_decryptMap[ s] = decrypted;
            return decrypted;
        }

        private readonly ICryptoProvider m_decoratedObj;
        private readonly System.Collections.Concurrent.ConcurrentDictionary< string, byte[]> m_encryptMap = new System.Collections.Concurrent.ConcurrentDictionary< string, byte[]>();
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, byte[]> m_decryptMap = new System.Collections.Concurrent.ConcurrentDictionary< string, byte[]>();
    }

    public class AesCryptoProvider : ICryptoProvider
    {
        public readonly Injectable< ISecureStore> SecureStore = new Injectable<ISecureStore>();

        private readonly static byte[] ms_salt = Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");

        public byte[] Encrypt(byte[] bytesToEncrypt)
        {
            // The password is fetched before the null check, so even a null input reads the secure
            // store, which may create and save a password on first use.
            RijndaelManaged algorithm = _GetAlgorithm(SecureStore._.CryptoPassword());

            if (bytesToEncrypt == null)
                return null;

            byte[] encryptedBytes;
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV))
            {
                encryptedBytes = _InMemoryCrypt(bytesToEncrypt, encryptor);
            }
            return encryptedBytes;
        }

        public byte[] Decrypt(byte[] encryptedBytes)
        {
            RijndaelManaged algorithm = _GetAlgorithm(SecureStore._.CryptoPassword());

            if (encryptedBytes == null)
                return null;

            byte[] decryptedBytes;
            using (ICryptoTransform decryptor = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV))
            {
                decryptedBytes = _InMemoryCrypt(encryptedBytes, decryptor);
            }
            return decryptedBytes;
        }

        private byte[] _InMemoryCrypt( byte[] data, ICryptoTransform transform)
        {
            MemoryStream memory = new MemoryStream();
            // Disposing the CryptoStream flushes the final padded block into the MemoryStream;
            // reading the buffer before that would miss the last block. ToArray still returns the
            // bytes after the CryptoStream has closed the MemoryStream.
            using(Stream stream = new CryptoStream(memory, transform, CryptoStreamMode.Write))
            {
                stream.Write(data, 0, data.Length);
            }

            return memory.ToArray();
        }

        private static RijndaelManaged _GetAlgorithm(string encryptionPassword)
        {
            RijndaelManaged algorithm = new RijndaelManaged();
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(encryptionPassword, ms_salt);

            // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so the first 32
            // derived bytes become the key and the next 16 the IV; the same password and salt give
            // the same pair each time.
            int bytesForKey = algorithm.KeySize/8;
            int bytesForIV = algorithm.BlockSize/8;
            algorithm.Key = key.GetBytes( bytesForKey);
            algorithm.IV = key.GetBytes( bytesForIV);
            return algorithm;
        }
    }
}
