/*
 * Guard helper that throws an ArgumentException when a string is null or empty, and puts the
 * generic type being built and the parameter name in the message.
 */
using System;

namespace TelnoVik.Talk.Common
{
    public static class Assertions
    {
        public static void AssertNotNullOrEmpty<TType>(string param, string paramName)
        {
            if (string.IsNullOrEmpty(param))
                throw new ArgumentException($"Error while creating {typeof(TType)}. Parameter '{paramName}' is absent.");
        }
    }
}
