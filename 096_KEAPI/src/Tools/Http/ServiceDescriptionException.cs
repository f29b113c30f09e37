/*
 * Wraps an exception raised while fetching a web service description, under one fixed message.
 */
using System;

namespace KE.API.Tools.Http
{
    public class ServiceDescriptionException : ApplicationException
    {
        public ServiceDescriptionException(Exception innerException)
            : base("Ошибка при получении описания веб-службы", innerException)
        {
        }
    }
}
