/*
 * Builds random strings from lowercase Latin letters or decimal digits, picking each character
 * independently and uniformly with the cryptographic RandomNumberGenerator.GetInt32.
 */
using System.Security.Cryptography;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class RandomExtension
    {
        private const string Chars = "abcdefghijklmnopqrstuvwxyz";
        private const string Numbers = "0123456789";

        /// <summary>
        /// A length of zero yields an empty string.
        /// </summary>
        public static string GenerateRandomString(int length)
        {
            var stringChars = new char[length];
            for (var index = 0; index < length; index++)
            {
                stringChars[index] = Chars[RandomNumberGenerator.GetInt32(Chars.Length)];
            }

            return new string(stringChars);
        }

        /// <summary>
        /// Returns text, not a number: leading zeros are kept, so a length of 6 can give "004219".
        /// </summary>
        public static string GenerateNumber(int numberLength)
        {
            var numberChars = new char[numberLength];
            for (var index = 0; index < numberLength; index++)
            {
                numberChars[index] = Numbers[RandomNumberGenerator.GetInt32(Numbers.Length)];
            }

            return new string(numberChars);
        }
    }
}
