/*
 * Password-based AES helpers: a random salt and a password produce a derived key, which EncryptAes
 * and DecryptAes each rebuild, so decryption needs the same password and salt that were used to
 * encrypt.
 */
using PCLCrypto;
using System.Text;

namespace Braveza.Helpers
{
    public static class Crypto
    {
        public static byte[] CreateSalt(int lengthInBytes)
        {
            return WinRTCrypto.CryptographicBuffer.GenerateRandom(lengthInBytes);
        }

        /// <summary>
        /// With the defaults the key is 32 bytes, which gives AES-256, and derivation runs 1000
        /// iterations; changing either default makes data encrypted with the old defaults
        /// undecryptable.
        /// </summary>
        public static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = 32, int iterations = 1000)
        {
            return NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
        }

        public static byte[] EncryptAes(string data, string password, byte[] salt)
        {
            byte[] derivedKey = CreateDerivedKey(password, salt);

            SymmetricKeyAlgorithmProvider provider = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(
                                                        SymmetricAlgorithm.AesCbcPkcs7);
            ICryptographicKey key = provider.CreateSymmetricKey(derivedKey);
            // The text is encoded as UTF-8 before encryption, and DecryptAes reverses this with
            // the same encoding.
            return WinRTCrypto.CryptographicEngine.Encrypt(key, Encoding.UTF8.GetBytes(data));
        }

        public static string DecryptAes(byte[] data, string password, byte[] salt)
        {
            byte[] derivedKey = CreateDerivedKey(password, salt);

            SymmetricKeyAlgorithmProvider provider = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(
                                                        SymmetricAlgorithm.AesCbcPkcs7);
            ICryptographicKey key = provider.CreateSymmetricKey(derivedKey);
            var decryptedData = WinRTCrypto.CryptographicEngine.Decrypt(key, data);
            return Encoding.UTF8.GetString(decryptedData, 0, decryptedData.Length);
        }
    }
}
