/*
 * Encrypts and decrypts strings with one shared TripleDES instance, whose key and IV the static
 * constructor builds from two fixed strings. Because of that, text produced by EncryptString can
 * be restored by DecryptString in any process that uses this class. Both methods push the bytes
 * through a CryptoStream into a MemoryStream. Text goes through UTF-8 and ciphertext through
 * Base64.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DORRIVIK.Shared
{
  /// <summary>
  /// This class uses the symmetric TripleDES algorithm to encrypt and 
  /// decrypt strings. Key and IV are derived from fixed strings, so
  /// encryption and decryption always use the same key.
  /// </summary>
  public class Crypt
  {

    static System.Text.UTF8Encoding _utfencoder = null;
    /// <summary>
    /// Shared by all calls; each call creates its own encryptor or decryptor from it.
    /// </summary>
    static System.Security.Cryptography.TripleDES _alg = null;
    static string _ivstring = "REPLACE_WITH_IV_VALUE";
    static string _keystring = "REPLACE_WITH_KEY_VALUE_24_CHARS";
    /// <summary>
    /// This static constructor is being used to initialize the Key and
    /// IV. It will be called automatically before the first usage of
    /// this class.
    /// </summary>
    static Crypt()
    {
      _utfencoder = new System.Text.UTF8Encoding();
      _alg = TripleDES.Create();
      // GetBytes with a count encodes the first KeySize / 8 characters, which is 24 for the
      // default 192-bit key. With single-byte characters this yields exactly the 24-byte key, so
      // the string needs at least that many characters. The IV line likewise takes BlockSize / 8,
      // which is 8 characters for TripleDES.
      _alg.Key = _utfencoder.GetBytes(_keystring.ToCharArray(), 0, _alg.KeySize / 8);
      _alg.IV = _utfencoder.GetBytes(_ivstring.ToCharArray(), 0, _alg.BlockSize / 8);

    }


    /// <summary>
    /// This function takes a string of input and encrypts it
    /// using the TripleDES algorithm. It returns a base 64 encoded string
    /// of the encrypted data.
    /// </summary>
    /// <param name="stringtoencrypt">String to encrypt</param>
    /// <returns>
    ///   Returns a base 64 encoded string of the encrypted data
    /// </returns>
    public static string EncryptString(string stringtoencrypt)
    {
      // Empty input is rejected rather than encrypted, so an empty string cannot be round-tripped.
      if (string.IsNullOrEmpty(stringtoencrypt))
        throw new ArgumentException("'stringtoencrypt' must be non-null and non-empty.");

      byte[] encryptedBlob;

      // Encrypt the string to an array of bytes.
      byte[] message = _utfencoder.GetBytes(stringtoencrypt);

      using (var ms = new MemoryStream())
      {
        using (var encryptor = _alg.CreateEncryptor())
        {
          using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
          {
            cs.Write(message, 0, message.Length);
            // FlushFinalBlock writes the padded last block. With the default PKCS7 padding, a
            // 5-byte message becomes one 8-byte block, which is 12 Base64 characters.
            cs.FlushFinalBlock();
            cs.Close();
          }
        }
        // Read after the CryptoStream has closed the MemoryStream; MemoryStream.ToArray still
        // works on a closed stream.
        encryptedBlob = ms.ToArray();
      }

      return Convert.ToBase64String(encryptedBlob);
    }

    /// <summary>
    /// This function takes a base64 encoded string of encrypted data
    /// and returns the unencrypted string of the original data
    /// input. 
    /// 
    /// NOTE: This function does NOT validate that the data coming in is base64 encoded.
    /// 
    /// </summary>
    /// <param name="stringtodecrypt">The base 64 string to unencrypt</param>
    /// <returns>
    /// Returns unencrypted string that the base 64 string was made from.
    /// </returns>

    public static string DecryptString(string stringtodecrypt)
    {
      if (string.IsNullOrEmpty(stringtodecrypt))
        throw new ArgumentException("'stringtoencrypt' must be non-null and non-empty.");

      // Malformed Base64 makes FromBase64String throw a FormatException. Ciphertext that does not
      // decrypt to valid padding fails in FlushFinalBlock with a CryptographicException.
      byte[] encryptedBlob = Convert.FromBase64String(stringtodecrypt);
      byte[] decryptedBlob;
      using (var ms = new MemoryStream())
      {
        using (var decryptor = _alg.CreateDecryptor())
        {
          using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
          {
            cs.Write(encryptedBlob, 0, encryptedBlob.Length);
            cs.FlushFinalBlock();
            cs.Close();
          }
        }
        decryptedBlob = ms.ToArray();
      }

      return _utfencoder.GetString(decryptedBlob);
    }

  } 
    
}
