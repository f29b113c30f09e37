/*
 * Declares an empty custom attribute with no members or AttributeUsage.
 */
using System;

namespace TelnoVik.LIT.DOM
{
    public class XPathAttribute : Attribute
    {
    }
}
