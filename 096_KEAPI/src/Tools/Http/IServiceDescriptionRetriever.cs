/*
 * Fetches a service description of a type derived from the base descriptor type fixed by the
 * interface.
 */
using System;

namespace KE.API.Tools.Http
{
    public interface IServiceDescriptionRetriever<TBaseServiceDescriptor>
    {
        /// <summary>
        /// Caching and ignoring a dotted last URI segment default to on.
        /// </summary>
        TServiceDescription Get<TServiceDescription>(Uri uri, HttpRequestParams requestParams = null, bool useCache = true, bool ignoreLastUriSegmentIfItHasDot = true)
            where TServiceDescription : TBaseServiceDescriptor;
    }
}
