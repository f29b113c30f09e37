/*
 * Wrapper holding a bare array of Link objects.
 */
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class LinksCollection
    {
        public Link[] Links { get; set; }
    }
}
