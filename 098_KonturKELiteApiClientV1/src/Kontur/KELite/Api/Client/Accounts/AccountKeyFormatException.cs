/*
 * Signals an account key string that could not be parsed. It derives from FormatException, so
 * handlers of that type also catch it.
 */
using System;

namespace Kontur.KELite.Api.Client.Accounts
{
    public class AccountKeyFormatException : FormatException
    {
        public AccountKeyFormatException(string accountKey)
            : base("Ключ пользователя имеет неверный формат. Ключ пользователя: '" + accountKey + "'")
        {
        }

        /// <summary>
        /// Used when one named part of the key cannot be recognized; the message names that part
        /// and repeats the whole key.
        /// </summary>
        public AccountKeyFormatException(string valueName, string accountKey)
            : base("Не удалось распознать '" + valueName + "' пользователя. Ключ пользователя: '" + accountKey + "'")
        {
        }
    }
}
