using System.IO;
using System.Xml;

namespace Kontur.FormsClassification.Core
{
    /// <summary>
    /// Both pair-taking methods take the classification source first and the format properties
    /// second.
    /// </summary>
    public interface IClassificationSnapshotBuilder
    {
        IClassificationSnapshot BuildFromServerBundleStreams(Stream classificationXmlStream, Stream formatsPropertiesXmlDocumentStream);
        IClassificationSnapshot BuildFromServerArchive(Stream serverArchiveStream);
        IClassificationSnapshot Build(XmlDocument classificationXml, XmlDocument formatsPropertiesXmlDocument);
    }
}
