/*
 * Builds an IS3Storage bound to one set of connection settings.
 */
namespace TelnoVik.Talk.S3;

public interface IS3StorageFactory
{
    IS3Storage Create(S3Configuration configuration);
}
