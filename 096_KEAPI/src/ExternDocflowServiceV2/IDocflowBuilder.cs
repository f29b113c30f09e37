/*
 * A single generic step that uploads a package's documents and builds a DocflowBuildInfo for the
 * description. It takes the same parameters as SendDocflow, from the AUO through the requisites.
 */
using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IDocflowBuilder
    {
        DocflowBuildInfo<TDescription> UploadDocsAndBuild<TDescription>(AUO auo, ExternPackage package, TDescription description, byte[] certificateContent, string certificateThumbprint, IEnumerable<string> adminCertificatesThumbprints, IEnumerable<string> groupCertificatesThumbprints, Requisites docflowRequisites)
            where TDescription : IDocflowDescription;
    }
}
