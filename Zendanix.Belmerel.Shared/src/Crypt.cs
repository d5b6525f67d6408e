/*
 * GenerateUniqueString multiplies every byte of a new GUID, each plus one, into a long, which
 * wraps on overflow in an unchecked context. It then subtracts the current tick count and formats
 * the result as lowercase hexadecimal.
 */
using System;
using System.Security.Cryptography;

namespace Zendanix.Belmerel.Shared
    {
    public class Crypt
        {
		private static String _ivstring = "IV_PLACEHOLDER";
        private static String _keystring = "KEY_PLACEHOLDER";

		public static String DecryptString(String stringtodecrypt)
			{
            return stringtodecrypt;
			}

		public static String EncryptString(String stringtoencrypt)
			{
            return stringtoencrypt;
            }

		public static String GenerateUniqueString()
		    {
            long num = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                {
                num *= ((int)b) + 1;
                }
            return string.Format("{0:x}", num - DateTime.Now.Ticks);
		    }
        }
    }
