// Replacement for PCLCrypto, which no registry here serves: only the members Braveza calls,
// handing the work on to System.Security.Cryptography.
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithm
    {
        AesCbcPkcs7
    }

    public interface ICryptographicKey
    {
    }

    public static class WinRTCrypto
    {
        public static CryptographicBuffer CryptographicBuffer { get; } = new CryptographicBuffer();
        public static SymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new SymmetricKeyAlgorithmProviderFactory();
        public static CryptographicEngine CryptographicEngine { get; } = new CryptographicEngine();
    }

    public static class NetFxCrypto
    {
        public static DeriveBytes DeriveBytes { get; } = new DeriveBytes();
    }

    public class CryptographicBuffer
    {
        public byte[] GenerateRandom(int length)
        {
            var buffer = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(buffer);
            }
            return buffer;
        }
    }

    public class DeriveBytes
    {
        /// <summary>
        /// PBKDF2 with HMAC-SHA1.
        /// </summary>
        public byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                return pbkdf2.GetBytes(countBytes);
            }
        }
    }

    public class SymmetricKeyAlgorithmProviderFactory
    {
        public SymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm)
        {
            return new SymmetricKeyAlgorithmProvider();
        }
    }

    /// <summary>
    /// AES in CBC mode with PKCS7 padding, the only algorithm named.
    /// </summary>
    public class SymmetricKeyAlgorithmProvider
    {
        public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial)
        {
            return new AesKey { KeyMaterial = (byte[])keyMaterial.Clone() };
        }
    }

    internal class AesKey : ICryptographicKey
    {
        public byte[] KeyMaterial { get; set; }

        public ICryptoTransform CreateTransform(bool encrypt)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // No IV is passed by the callers, so the IV is all zero.
                var iv = new byte[aes.BlockSize / 8];
                return encrypt ? aes.CreateEncryptor(KeyMaterial, iv) : aes.CreateDecryptor(KeyMaterial, iv);
            }
        }
    }

    public class CryptographicEngine
    {
        public byte[] Encrypt(ICryptographicKey key, byte[] data)
        {
            using (var transform = ((AesKey)key).CreateTransform(true))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Throws a CryptographicException when the padding does not check out, as under a wrong key.
        /// </summary>
        public byte[] Decrypt(ICryptographicKey key, byte[] data)
        {
            using (var transform = ((AesKey)key).CreateTransform(false))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
