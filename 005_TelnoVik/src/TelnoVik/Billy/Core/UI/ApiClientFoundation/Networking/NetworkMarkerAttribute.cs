/*
 * Empty attribute with no members, usable only to mark code elements.
 */
using System;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

internal class NetworkMarkerAttribute : Attribute
{
}
