namespace xCommons.Interfaces
{
    /// <summary>
    /// Cipher interface
    /// </summary>
    public interface IXCipher
    {
        /// <summary>
        /// Encrypts the specified secret message.
        /// </summary>
        /// <param name="plainText">The secret message.</param>
        /// <returns>Encrypted string</returns>
        string Encrypt(string plainText);

        /// <summary>
        /// Decrypts the specified secret message.
        /// </summary>
        /// <param name="cipherText">The encrypted message.</param>
        /// <returns>Decrypted string</returns>
        string Decrypt(string cipherText);

        /// <summary>
        /// Encrypts the specified bytes.
        /// </summary>
        /// <param name="textBytes">The bytes.</param>
        /// <returns>Encrypted string</returns>
        string EncryptFromBytes(byte[] textBytes);

        /// <summary>
        /// Decrypts the specified bytes.
        /// </summary>
        /// <param name="cipherBytes">The encrypted bytes.</param>
        /// <returns>Decrypted string</returns>
        string DecryptFromBytes(byte[] cipherBytes);
    }
}
