/*
 * Converts between text and RC2 ciphertext using two fixed key and IV pairs. Encrypt and DeCrypt
 * use the first pair and exchange raw byte arrays. EncryptData and DeCryptData use the second pair
 * and carry the ciphertext as Base64 text. Each call builds its own provider, so calls share no
 * cipher state, and output can only be read back by the method that uses the same pair.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Security.Cryptography;

public static class DataPackage
{
   /// <summary>
   /// Each of these four strings is 8 ASCII bytes, giving a 64-bit RC2 key and an IV that matches
   /// RC2's 8-byte block.
   /// </summary>
   private static byte[] key = Encoding.ASCII.GetBytes(@"KEY_0001");
   private static byte[] iv = Encoding.ASCII.GetBytes(@"IV__0001");
   private static byte[] keys = Encoding.ASCII.GetBytes(@"KEY_0002");
   private static byte[] ivs = Encoding.ASCII.GetBytes(@"IV__0002");

   public static string DeCrypt(byte[] encrypt)
   {
      RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
      rc2.Key = key;
      rc2.IV = iv;
      using (MemoryStream mStream = new MemoryStream())
      {
         using (CryptoStream cryptoStream = new CryptoStream(mStream, rc2.CreateDecryptor(), CryptoStreamMode.Write))
         {
            cryptoStream.Write(encrypt, 0, encrypt.Length);
            // FlushFinalBlock must run before ToArray because it processes the last block and
            // strips the padding; without it the tail of the plaintext would be missing. Input
            // encrypted with the other key pair, or a damaged array, fails here with a
            // CryptographicException.
            cryptoStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());
         }
      }
   }

   public static byte[] Encrypt(string source)
   {
      RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
      byte[] byteArray = Encoding.UTF8.GetBytes(source);
      rc2.Key = key;
      rc2.IV = iv;
      byte[] encrypt;
      using (MemoryStream mStream = new MemoryStream())
      {
         using (CryptoStream cryptoStream = new CryptoStream(mStream, rc2.CreateEncryptor(), CryptoStreamMode.Write))
         {
            cryptoStream.Write(byteArray, 0, byteArray.Length);
            cryptoStream.FlushFinalBlock();
            encrypt = mStream.ToArray();
         }
      }
      return encrypt;
   }

   public static string DeCryptData(string encrypt)
   {
      RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
      rc2.Key = keys;
      rc2.IV = ivs;
      // Text that is not valid Base64 throws a FormatException before any decryption starts.
      byte[] cryptoText = Convert.FromBase64String(encrypt);
      using (MemoryStream mStream = new MemoryStream())
      {
         using (CryptoStream cryptoStream = new CryptoStream(mStream, rc2.CreateDecryptor(), CryptoStreamMode.Write))
         {
            cryptoStream.Write(cryptoText, 0, cryptoText.Length);
            cryptoStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());
         }
      }
   }

   public static string EncryptData(string source)
   {
      RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();
      byte[] byteArray = Encoding.UTF8.GetBytes(source);
      rc2.Key = keys;
      rc2.IV = ivs;
      string cryoto = String.Empty;
      using (MemoryStream mStream = new MemoryStream())
      {
         using (CryptoStream cryptoStream = new CryptoStream(mStream, rc2.CreateEncryptor(), CryptoStreamMode.Write))
         {
            cryptoStream.Write(byteArray, 0, byteArray.Length);
            // The default CBC mode and PKCS7 padding round the output up to whole 8-byte blocks.
            // For example, 5 UTF-8 bytes become 8 cipher bytes and 12 Base64 characters, and
            // exactly 8 bytes gain a full padding block and become 16.
            cryptoStream.FlushFinalBlock();
            cryoto = Convert.ToBase64String(mStream.ToArray());
         }
      }
      return cryoto;
   }
}
