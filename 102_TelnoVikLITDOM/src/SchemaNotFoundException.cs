/*
 * Thrown by SchemaStore when no loaded factory accepts the token list.
 */
using System;

namespace TelnoVik.LIT.DOM
{
    public class SchemaNotFoundException : Exception
    {
        public SchemaNotFoundException()
            : base("Не удалось найти подходящую схему")
        {
        }
    }
}
