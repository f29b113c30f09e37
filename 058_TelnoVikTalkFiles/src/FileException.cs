/*
 * Module file error; only the message-only constructor adds the fixed prefix to the text.
 */
using System;

namespace TelnoVik.Talk.Files
{
    public class FileException : Exception
    {
        public FileException(string message = "") : base("Ошибка работы с файлом. " + message)
        {
        }

        public FileException(string message, Exception e) : base(message, e)
        {
        }
    }
}
