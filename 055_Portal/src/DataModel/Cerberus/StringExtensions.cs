/*
 * String helpers for UTF-8 encoding and for splitting on ';' into a list. For example, "a;;b"
 * gives ["a", "", "b"], and an empty string gives one empty element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Portal.DataModel.Cerberus
{
    public static class StringExtensions
    {
        public const char TokenizeStringDelimeter = ';';


        public static byte[] UTF8ToBytesArray(this string source)
        {
            return Encoding.UTF8.GetBytes(source);
        }

        public static List<string> ToListFromTokenizeString(this string source)
        {
            return source.Split(TokenizeStringDelimeter).ToList();
        }
    }
}
