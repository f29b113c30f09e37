/*
 * Module not-found error; it derives directly from Exception, not from System.IO's exception of
 * the same name.
 */
using System;

namespace TelnoVik.Talk.Files
{
    public class FileNotFoundException : Exception
    {
        public FileNotFoundException() : base("Не найдено")
        {
        }

        public FileNotFoundException(string message) : base(message)
        {
        }
    }
}
