/*
 * Checks that Crypto's AES round trip restores the text only with the password and salt it was
 * made with.
 */
using System.Security.Cryptography;
using Braveza.Helpers;
using Xunit;

namespace Braveza.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void EncryptedTextComesBackOnlyUnderTheSamePasswordAndSalt()
        {
            var salt = Crypto.CreateSalt(16);
            var cipher = Crypto.EncryptAes("secret text", "anna", salt);

            Assert.Equal("secret text", Crypto.DecryptAes(cipher, "anna", salt));
            Assert.NotEqual("secret text", TryDecrypt(() => Crypto.DecryptAes(cipher, "bob", salt)));
            Assert.NotEqual("secret text", TryDecrypt(() => Crypto.DecryptAes(cipher, "anna", Crypto.CreateSalt(16))));
        }

        /// <summary>
        /// A wrong key may fail the padding check and throw, which maps to null; text that does
        /// come out must still differ, so either outcome satisfies NotEqual.
        /// </summary>
        private static string TryDecrypt(System.Func<string> decrypt)
        {
            try
            {
                return decrypt();
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
