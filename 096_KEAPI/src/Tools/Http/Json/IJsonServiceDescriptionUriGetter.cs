/*
 * Resolves a Uri from a path of rel values.
 */
using System;

namespace KE.API.Tools.Http.Json
{
    public interface IJsonServiceDescriptionUriGetter
    {
        Uri Get(string relsPath);
    }
}
