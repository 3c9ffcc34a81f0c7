using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RenlaLor.Helpers
{
  /// <summary>
  /// Encrypts the stored password with AES. With useHashing the key is the SHA-256 of the key
  /// text, else the key text itself padded to 32 bytes. A random IV leads each cipher text.
  /// </summary>
  public static class Crypto
  {
    const string KeyText = "RenlaLor stored password";

    static byte[] Key(bool useHashing)
    {
      var keyBytes = Encoding.UTF8.GetBytes(KeyText);
      if (useHashing)
        using (var sha = SHA256.Create())
          return sha.ComputeHash(keyBytes);
      Array.Resize(ref keyBytes, 32);
      return keyBytes;
    }

    public static string PreEncrypt(string plainText, bool useHashing)
    {
      using (var aes = Aes.Create())
      {
        aes.Key = Key(useHashing);
        aes.GenerateIV();
        using (var encryptor = aes.CreateEncryptor())
        {
          var plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
          var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
          var result = new byte[aes.IV.Length + cipher.Length];
          aes.IV.CopyTo(result, 0);
          cipher.CopyTo(result, aes.IV.Length);
          return Convert.ToBase64String(result);
        }
      }
    }

    public static string PreDecrypt(string cipherText, bool useHashing)
    {
      var data = Convert.FromBase64String(cipherText);
      using (var aes = Aes.Create())
      {
        aes.Key = Key(useHashing);
        var iv = new byte[aes.BlockSize / 8];
        Array.Copy(data, iv, iv.Length);
        aes.IV = iv;
        using (var decryptor = aes.CreateDecryptor())
          return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
      }
    }
  }
}
