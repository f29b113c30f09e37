/*
 * Declares an empty attribute with no members or usage restrictions.
 */
using System;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    internal class MarkerAttribute : Attribute
    {
    }
}
